/*
 * Wraps a dictionary keyed by an enum type so each enum value can carry attached data. The indexer
 * reads and writes entries, and the enumerable property and the callback loop walk all stored
 * pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sigh
{
    [System.Serializable]
    public class AttachedableEnumeration<_EnumT, _AttachT>
        where _EnumT : System.Enum
    {
        [SerializeField]
        private Dictionary<_EnumT, _AttachT> _attachDataMap = new Dictionary<_EnumT, _AttachT>();


        public AttachedableEnumeration() { }


        public _AttachT this[_EnumT key]
        {
            // Reading a key that was never assigned throws, because the getter goes straight to
            // the dictionary.
            get { return _attachDataMap[key]; }
            set { _attachDataMap[key] = value; }
        }

        public IEnumerable<KeyValuePair<_EnumT, _AttachT>> AsIEnumerable { get { return _attachDataMap; } }

        public void ForEarch(System.Action<KeyValuePair<_EnumT, _AttachT>> action)
        {

            foreach (KeyValuePair<_EnumT, _AttachT> data in _attachDataMap)
            {
                action(data);
            }
        }
    }
}
