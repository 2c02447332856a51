/*
 * Computes zoom factors from a list of allowed values. One method steps from the current factor by
 * an index offset, and the other clamps any value into the list's minimum–maximum range. Both
 * return 1 when the list is null or empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.ViewModels.Scaling;

public static class AppScaleExtensions
{
    public static double GetNextScale(List<double> scaleFactors, double scale, int indexChange)
    {
        if (scaleFactors != null && scaleFactors.Any())
        {
            var index = scaleFactors.IndexOf(scale);

            if (index >= 0)
            {
                index += indexChange;

                // Stepping past either end keeps the current scale: in a six-item list, index 5
                // plus 1 returns scale unchanged.
                if (index < 0 || index >= scaleFactors.Count)
                {
                    return scale;
                }
                
                return scaleFactors[index];
            }
        }

        // Also reached when scale is not exactly in the list, because IndexOf compares doubles for
        // exact equality.
        return 1d;
    }

    public static double CoerceScale(List<double> scaleFactors, double scale)
    {
        if (scaleFactors != null && scaleFactors.Any())
        {
            var min = scaleFactors.Min();
            var max = scaleFactors.Max();

            return System.Math.Min(System.Math.Max(min, scale), max);
        }

        return 1d;
    }
}
