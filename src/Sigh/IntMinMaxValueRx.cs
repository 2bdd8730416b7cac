/*
 * Integer min/max pair that notifies subscribers after a bound changes. Each setter ignores an
 * equal value, keeps max at or above min, and then calls every registered callback with this
 * object. Subscribe returns a handle whose disposal removes the callback.
 */
using System;
using UnityEngine;

namespace Sigh
{
    [System.Serializable]
    public class IntMinMaxValueRx : MinMaxInt
    {
        private ElementDisposableList<Action<IntMinMaxValueRx>> _subscribeList = new ElementDisposableList<Action<IntMinMaxValueRx>>();

        public IDisposable Subscribe(Action<IntMinMaxValueRx> instance) => _subscribeList.Add(instance);


        public override int min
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

        
        public override int max
        {
            get { return _max; }
            set
            {
                if (_max == value) return;
                _max = value;
                // This goes through the min setter, which fires the callbacks itself, so lowering
                // max below min notifies subscribers twice.
                if (min > _max) min = _max;
                _subscribeList.ForEach(_m => _m(this));
            }
        }

        public IntMinMaxValueRx() { }

        public IntMinMaxValueRx(int setMin, int setMax)
        {
            min = setMin;
            max = setMax;
        }
    }
}
