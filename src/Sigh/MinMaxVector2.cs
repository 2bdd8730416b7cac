/*
 * Two-dimensional range built from one MinMaxFloat per axis. min and max assemble vectors from the
 * axes, and their setters write each axis separately, so every axis keeps its own rule that min
 * stays at or below max. GetValue applies one shared rate to both axes, so randomValue lies on the
 * straight line from min to max rather than anywhere in the rectangle.
 */
using UnityEngine;

namespace Sigh
{
    [System.Serializable]
    public class MinMaxVector2 : IMinMaxValue<Vector2>
    {
        public virtual MinMaxFloat x { get { return _x; } }
        
        public virtual MinMaxFloat y { get { return _y; } }

        public virtual Vector2 min
        {
            get { return new Vector2(_x.min, _y.min); }
            set
            {
                _x.min = value.x;
                _y.min = value.y;
            }
        }

        public virtual Vector2 max
        {
            get { return new Vector2(_x.max, _y.max); }
            set
            {
                _x.max = value.x;
                _y.max = value.y;
            }
        }

        public Vector2 range { get { return max - min; } }

        public virtual Vector2 randomValue { get { return GetValue(Random.value); } }

        public Vector2 GetValue(float rate)
        {
            return min + (range * rate);
        }

        [SerializeField]
        protected MinMaxFloat _x = new MinMaxFloat();
        [SerializeField]
        protected MinMaxFloat _y = new MinMaxFloat();

        public MinMaxVector2() { }
        public MinMaxVector2(Vector2 setMin, Vector2 setMax)
        {
            // min is set first, so an axis of setMax below the matching axis of setMin lowers that
            // axis's min to the max.
            min = setMin;
            max = setMax;
        }
    }
}
