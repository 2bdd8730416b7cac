/*
 * Samples a sine wave into a float range. value takes the absolute sine of period times 2π over
 * wavelength and maps that 0 to 1 rate through range. Because of the absolute value, the output
 * repeats every half wavelength. SetPeriod and AddPeriod update the phase and return the new
 * value.
 */
using UnityEngine;

namespace Sigh
{
    [System.Serializable]
    public class SineWaveValue
    {
        [SerializeField]
        private MinMaxFloat _range = new MinMaxFloat(0, 1);
        public MinMaxFloat range { get { return _range; } set { _range = value; } }

        [SerializeField]
        private float _wavelength = 1;
        public float wavelength{ get { return _wavelength; } set { _wavelength = value; } }


        [SerializeField]
        private float _period = 0;
        public float period { get { return _period; } set { _period = value; } }

        public float value {
            get
            {
                // With wavelength 4 and period 1 this is |sin(π/2)| = 1, giving range max; a
                // wavelength of zero yields NaN.
                float rate = Mathf.Abs(Mathf.Sin((Mathf.PI * 2 / _wavelength) * _period));
                return _range.GetValue(rate);
            }
        }


        public float SetPeriod(float setPeriod)
        {
            _period = setPeriod;
            return value;
        }

        public float AddPeriod(float addPeriod)
        {
            _period += addPeriod;
            return value;
        }


        public SineWaveValue() { }
        public SineWaveValue(MinMaxFloat setRange, float setWavelength, float setPeriod = 0)
        {

            _range = setRange;
            _wavelength = setWavelength;
            _period = setPeriod;
        }
    }
}
