/*
 * Converts a nullable float to double, with NaN standing for null, and wraps a double into a
 * range.
 */
using System.Runtime.CompilerServices;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class NumericExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static double ToValidOrNan(this float? value)
    {
        return value == null ? double.NaN : (double)value.GetValueOrDefault();
    }

    // http://stackoverflow.com/questions/707370/clean-o1-modulo-function
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static double Coerce(this double value, double minValue, double maxValue)
    {
        double range = maxValue - minValue;
        // A value within 1e-7 of maxValue returns maxValue itself instead of wrapping to minValue.
        // Otherwise the modulo wraps the value: with 0 to 360, 370 becomes 10, and -10 becomes
        // (-10 + 360) % 360 = 350.
        return Math.Abs(value - maxValue) < 0.0000001 ? maxValue : ((((value - minValue) % range) + range) % range) + minValue;
    }
}
