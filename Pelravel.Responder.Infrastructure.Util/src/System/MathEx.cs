/*
 * Math helpers beside System.Math for more than two values.
 */
// ReSharper disable once CheckNamespace
namespace System;

public static class MathEx
{
    /// <summary>
    /// Returns the largest of the values, as Math.Max does for two.
    /// </summary>
    public static double Max(double first, params double[] others)
    {
        var max = first;
        foreach (var value in others)
        {
            max = Math.Max(max, value);
        }

        return max;
    }
}
