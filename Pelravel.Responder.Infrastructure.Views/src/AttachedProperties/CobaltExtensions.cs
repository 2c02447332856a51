/*
 * Resolves a spacing value to a number for the margin and corner-radius extensions.
 */
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class CobaltExtensions
{
  public static double ConvertSpacingTokenToValue(string abbreviation)
  {
    if (!string.IsNullOrWhiteSpace(abbreviation))
    {
      bool isNegative = false;

      // Numbers such as -8 are returned as parsed. A token such as -xs loses its minus, is looked
      // up as a spacing resource, and the result is negated. Blank input or a missing resource
      // gives 0.
      if (double.TryParse(abbreviation, out double numericValue))
      {
        return numericValue;
      }

      if (abbreviation.StartsWith("-"))
      {
        abbreviation = abbreviation.Substring(1);
        isNegative = true;
      }

      if (ResourceHelper.TryFindResourceValue("pelravel-ui-spacing-" + abbreviation, out double value))
      {
        return isNegative ? value * -1 : value;
      }
    }

    return 0;
  }
}
