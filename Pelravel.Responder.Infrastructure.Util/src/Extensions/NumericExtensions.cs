/*
 * Turns a missing nullable float into NaN, and Coerce wraps a value cyclically into the range from
 * minValue to maxValue.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class NumericExtensions
{
    /// <summary>
    /// Returns valid float value or if null then NaN.
    /// </summary>
    public static double ToValidOrNan(this float? value)
    {
        return value ?? float.NaN;
    }

    /// <summary>
    /// This will coerce the given value ensuring it's within the given
    /// possible range.
    /// </summary>
    /// <param name="value">The value to coerce</param>
    /// <param name="minValue">The possible min value</param>
    /// <param name="maxValue">The possible max value</param>
    public static double Coerce(this double value, double minValue, double maxValue)
    {
        var range = maxValue - minValue;

        if (Math.Abs(value - (maxValue)) < 0.0000001)
        {
            return maxValue;
        }

        // For the range 0 to 360, a value of 370 gives 10, -30 gives (-30 + 360) % 360 = 330, and
        // 720 gives 0. A value within 1e-7 of maxValue returns maxValue itself.
        return ( ( ( ( value - minValue ) % range ) + range ) % range ) + minValue;
    }
}
