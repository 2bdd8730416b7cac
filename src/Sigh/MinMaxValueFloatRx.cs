/*
 * Float min/max pair that notifies subscribers after a bound changes. Each setter ignores an
 * exactly equal value, keeps max at or above min, and then calls every registered callback with
 * this object. Subscribe returns a handle whose disposal removes the callback.
 */
using System;
using UnityEngine;

namespace Sigh
{
    [System.Serializable]
    public class MinMaxValueFloatRx : MinMaxFloat
    {
        private ElementDisposableList<Action<MinMaxValueFloatRx>> _subscribeList = new ElementDisposableList<Action<MinMaxValueFloatRx>>();

        public IDisposable Subscribe(Action<MinMaxValueFloatRx> instance) => _subscribeList.Add(instance);

        
        public override float min
        {
            get { return _min; }
            set
            {
                if (_min == value) return;
                _min = value;
                if (_max < _min) _max = min;
                _subscribeList.ForEach(_m => _m(this));
            }
        }

        
        public override float max
        {
            get { return _max; }
            set
            {
                if (_max == value) return;
                _max = value;
                // This goes through the min setter, which notifies on its own, so lowering max
                // below min calls every subscriber twice.
                if (min > _max) min = _max;
                _subscribeList.ForEach(_m => _m(this));
            }
        }

        public MinMaxValueFloatRx() { }

        public MinMaxValueFloatRx(float setMin, float setMax)
        {
            min = setMin;
            max = setMax;
        }
    }
}
