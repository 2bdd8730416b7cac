/*
 * Serializable integer range that keeps min at or below max through its setters and maps a 0 to 1
 * rate into the range.
 */
using UnityEngine;

namespace Sigh
{
    [System.Serializable]
    public class MinMaxInt : IMinMaxValue<int>
    {
        [SerializeField]
        protected int _min = 0;
        [SerializeField]
        protected int _max = 0;

        
        public virtual int min
        {
            get { return _min; }
            set
            {
                _min = value;
                if (_max < _min) _max = min;
            }
        }

        
        public virtual int max
        {
            get { return _max; }
            set
            {
                _max = value;
                if (min > _max) min = _max;
            }
        }

        
        public int range { get { return max - min; } }
        
        
        public virtual int randomValue { get { return GetValue(Random.value); } }

        public int GetValue(float rate)
        {
            // The product is truncated toward zero: min 1, max 4 and rate 0.5 give 1 + (int)1.5 =
            // 2, so max is reached only when the rate is exactly 1.
            return min + (int)(range * rate);
        }

        public MinMaxInt() { }

        public MinMaxInt(int setMin, int setMax)
        {
            _min = setMin;
            _max = setMax;
        }
    }
}
