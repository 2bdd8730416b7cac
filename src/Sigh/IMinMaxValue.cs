namespace Sigh
{
    /// <summary>
    /// A range from min to max of one value type, as MinMaxFloat, MinMaxInt, MinMaxVector2 and
    /// MinMaxVector3 hold it.
    /// </summary>
    public interface IMinMaxValue<T>
    {
        T min { get; set; }
        T max { get; set; }
        T range { get; }
        T randomValue { get; }

        /// <summary>
        /// The value at rate between min (0) and max (1).
        /// </summary>
        T GetValue(float rate);
    }
}
