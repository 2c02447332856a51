/*
 * Replaces non-finite floating-point values with ordinary numbers: NaN becomes null, and the
 * infinities become the type's largest or most negative finite value. Null and finite inputs pass
 * through unchanged.
 */
namespace Pelravel.Responder.Infrastructure.Util.Number
{
    public static class NumberSanitiser
    {
        public static double? ToSanitized(double? input)
        {
            if (input is { } nonNullInput)
            {
                return nonNullInput switch
                {
                    var d when double.IsNaN(d) => null,
                    var d when d == double.PositiveInfinity => double.MaxValue,
                    var d when d == double.NegativeInfinity => double.MinValue,
                    _ => input
                };
            }

            return input;
        }

        public static float? ToSanitized(float? input)
        {
            if (input is { } nonNullInput)
            {
                return nonNullInput switch
                {
                    var f when float.IsNaN(f) => null,
                    var f when f == float.PositiveInfinity => float.MaxValue,
                    var f when f == float.NegativeInfinity => float.MinValue,
                    _ => input
                };
            }

            return input;
        }

        public static float? ToSanitizedFloat(double? input)
        {
            // The cast runs first, so a double too large for float, such as 1e300, becomes float
            // infinity and then float.MaxValue.
            return ToSanitized((float?)input);
        }
    }
}
