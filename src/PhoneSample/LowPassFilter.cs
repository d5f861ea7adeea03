using Microsoft.Xna.Framework;

namespace PhoneSample
{
    class LowPassFilter
    {
        public float TimeConstant { get; set; }

        private Vector3 _filteredValue;

        public LowPassFilter(Vector3 initialValue)
        {
            TimeConstant =  0.1f;
            _filteredValue = initialValue;
        }

        /// <summary>
        /// The weights a and b always sum to 1. A larger deltaTime relative to TimeConstant makes
        /// the output follow new input faster.
        /// </summary>
        public Vector3 Filter(Vector3 value, float deltaTime)
        {
            // The filtered value is the running average of the value and the new input.
            float a = deltaTime / (deltaTime + TimeConstant);
            float b = TimeConstant / (deltaTime + TimeConstant);
            _filteredValue = value * a + _filteredValue * b;

            return _filteredValue;
        }
    }
}
