/*
 * Serializable float range in which the min setter raises max and the max setter lowers min, so
 * min never exceeds max after a property write. The constructor assigns the fields directly and
 * skips that check.
 */
using UnityEngine;

namespace Sigh
{
    [System.Serializable]
    public class MinMaxFloat : IMinMaxValue<float>
    {
        [SerializeField]
        protected float _min = 0;
        [SerializeField]
        protected float _max = 0;

        
        public virtual float min
        {
            get { return _min; }
            set
            {
                _min = value;
                if (_max < _min) _max = min;
            }
        }

        
        public virtual float max
        {
            get { return _max; }
            set
            {
                _max = value;
                if (min > _max) min = _max;
            }
        }


        
        public float range { get { return max - min; } }
        
        
        public virtual float randomValue { get { return GetValue(Random.value); } }


        public float GetValue(float rate)
        {
            // Linear mapping: min 2, max 6 and rate 0.25 give 2 + 4 * 0.25 = 3; rates outside 0 to
            // 1 land beyond the bounds.
            return min + (range * rate);
        }

        public MinMaxFloat() { }

        public MinMaxFloat(float setMin, float setMax)
        {
            _min = setMin;
            _max = setMax;
        }
    }
}
