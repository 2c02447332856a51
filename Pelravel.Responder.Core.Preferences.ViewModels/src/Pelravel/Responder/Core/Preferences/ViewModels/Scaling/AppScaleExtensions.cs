/*
 * Static helpers that step or clamp a zoom value against a list of allowed factors; both return 1
 * when the list is null or empty.
 */
namespace Pelravel.Responder.Core.Preferences.ViewModels.Scaling;

public static class AppScaleExtensions
{
	public static double GetNextScale(List<double> scaleFactors, double scale, int indexChange)
	{
		if (scaleFactors != null && scaleFactors.Any())
		{
			// IndexOf compares doubles exactly, so a scale not in the list, such as 0.8, skips
			// stepping and returns 1.
			var index = scaleFactors.IndexOf(scale);
			if (index >= 0)
			{
				index += indexChange;
				// Stepping past either end keeps the current scale: 1.5 with +1 gives index 6, out
				// of range, so 1.5 is returned.
				return index >= 0 && index < scaleFactors.Count ? scaleFactors[index] : scale;
			}
		}

		return 1;
	}

	public static double CoerceScale(List<double> scaleFactors, double scale)
	{
		if (scaleFactors != null && scaleFactors.Any())
		{
			var min = scaleFactors.Min();
			var max = scaleFactors.Max();
			return Math.Min(Math.Max(min, scale), max);
		}

		return 1;
	}
}
