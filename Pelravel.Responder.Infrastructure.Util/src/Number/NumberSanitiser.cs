/*
 * Maps the non-finite floating-point values NaN and ±infinity to null or to the largest finite
 * magnitudes, so that downstream code receives only finite numbers or null.
 */
namespace Pelravel.Responder.Infrastructure.Util.Number;

/// <summary>
/// This will sanitise external types of numbers that can then be used by the actual .net runtime
/// </summary>
public static class NumberSanitiser
{
  public static double? ToSanitized(double? input)
  {
    if (input == null)
      return input;

    // NaN becomes null, positive infinity becomes MaxValue, and negative infinity becomes
    // MinValue, which is the most negative finite value. All other values are returned unchanged.
    if (double.IsNaN(input.Value))
      return null;

    if (input == double.PositiveInfinity)
      return double.MaxValue;

    if (input == double.NegativeInfinity)
      return double.MinValue;

    return input;
  }

  public static float? ToSanitized(float? input)
  {
    if (input == null)
      return input;

    if (float.IsNaN(input.Value))
      return null;

    if (input == float.PositiveInfinity)
      return float.MaxValue;

    if (input == float.NegativeInfinity)
      return float.MinValue;

    return input;
  }



  public static float? ToSanitizedFloat(double? input)
  {
    // Narrowing to float can itself overflow. For example, 1e39 becomes float infinity and is then
    // clamped to float.MaxValue, while a NaN double stays NaN and becomes null.
    return ToSanitized((float?)input);
  }
}
