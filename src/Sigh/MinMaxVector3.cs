/*
 * Three-dimensional range built from one MinMaxFloat per axis. Reading min or max builds a vector
 * from the axes, and writing one sets each axis separately, so every axis keeps its own rule that
 * min stays at or below max.
 */
using UnityEngine;

namespace Sigh
{
    [System.Serializable]
    public class MinMaxVector3 : IMinMaxValue<Vector3>
    {
        public virtual MinMaxFloat x { get { return _x; } }
        public virtual MinMaxFloat y { get { return _y; } }
        public virtual MinMaxFloat z { get { return _z; } }

        public virtual Vector3 min
        {
            get { return new Vector3(_x.min, _y.min, _z.min); }
            set
            {
                _x.min = value.x;
                _y.min = value.y;
                _z.min = value.z;
            }
        }

        public virtual Vector3 max
        {
            get { return new Vector3(_x.max, _y.max, _z.max); }
            set
            {
                _x.max = value.x;
                _y.max = value.y;
                _z.max = value.z;
            }
        }

        public Vector3 range { get { return max - min; } }
        
        
        /// <summary>
        /// One random rate is shared by all three axes, so results lie on the segment from min to
        /// max rather than filling the box.
        /// </summary>
        public virtual Vector3 randomValue { get { return GetValue(Random.value); } }

        public Vector3 GetValue(float rate)
        {
            return min + (range * rate);
        }

        [SerializeField]
        protected MinMaxFloat _x = new MinMaxFloat();
        [SerializeField]
        protected MinMaxFloat _y = new MinMaxFloat();
        [SerializeField]
        protected MinMaxFloat _z = new MinMaxFloat();

        public MinMaxVector3() { }
        public MinMaxVector3(Vector3 setMin, Vector3 setMax)
        {
            // Assigned before max, so where setMax is below setMin on some axis, that axis's min
            // is pulled down to the max.
            min = setMin;
            max = setMax;
        }
    }
}
