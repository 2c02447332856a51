using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

/// <summary>
/// Represents a converter to format the API signature values from <see cref="ViewModels.Dialogs.SignatureDialogViewModel" />
/// to their respective UI components and vice-versa
/// </summary>
public static class SignatureConverter
{
    /// <summary>
    /// Converts the API signature value to a UI <see cref="StrokeCollection" />
    /// </summary>
    /// <param name="signatureValue">The signature</param>
    public static StrokeCollection SignatureValueToStrokeCollection(int[][][] signatureValue) =>
        new(SignatureValueToStrokes(signatureValue));

    /// <summary>
    /// Converts API signature values into UI <see cref="Stroke" /> array
    /// </summary>
    /// <param name="signatureValue">The API signature</param>
    public static IEnumerable<Stroke> SignatureValueToStrokes(int[][][] signatureValue)
    {
        if (signatureValue != null && signatureValue.Length > 0)
        {
            for (var i = 0; i < signatureValue.Length; i++)
            {
                var stylusPoints = signatureValue[i].Select(t => new StylusPoint(t[0], t[1]));
                yield return new Stroke(new StylusPointCollection(stylusPoints));
            }
        }
    }

    /// <summary>
    /// Converts the API signature value to UI <see cref="PathFigure" /> items
    /// </summary>
    /// <param name="signatureValue">The signature</param>
    public static IEnumerable<PathFigure> SignatureValueToFigures(int[][][] signatureValue)
    {
        if (signatureValue != null && signatureValue.Length > 0)
        {
            for (var i = 0; i < signatureValue.Length; i++)
            {
                var strokePoints = signatureValue[i];

                var bits = strokePoints.Select(t => new Point(t[0], t[1]))
                    .Select(point => new LineSegment(point, true)).Cast<PathSegment>().ToList();

                var current = new PathFigure(new Point(strokePoints[0][0], strokePoints[0][1]), bits, false) { IsFilled = false };

                yield return current;
            }
        }
    }

    /// <summary>
    /// Converts a UI <see cref="StrokeCollection"/> to an array
    /// </summary>
    /// <param name="strokeCollection">The collections of strokes</param>
    /// <param name="availableWidth">Width to clip</param>
    /// <param name="availableHeight">Height to clip</param>
    public static int[][][] StrokeCollectionToSignatureValueStrokes(this StrokeCollection strokeCollection, double availableWidth, double availableHeight)
    {
        strokeCollection.Clip(new Rect(0, 0, availableWidth, availableHeight));

        var signatureValue = new int[strokeCollection.Count][][];
        for (var i = 0; i < strokeCollection.Count; i++)
        {
            var stroke = strokeCollection[i];
            signatureValue[i] = new int[stroke.StylusPoints.Count][];
            for (var t = 0; t < stroke.StylusPoints.Count; t++)
            {
                var point = stroke.StylusPoints[t];
                signatureValue[i][t] = new[] { (int)point.X, (int)point.Y };
            }
        }

        return signatureValue;
    }

    public static void ScaleToAvailableBounds(this StrokeCollection strokeCollection, Size availableSize, Size originalSize, bool scalePen = true)
    {
        if (originalSize.Width > availableSize.Width || originalSize.Height > availableSize.Height)
        {
            var xScale = availableSize.Width / originalSize.Width;
            var yScale = availableSize.Height / originalSize.Height;

            var scaleXY = RoundDown(System.Math.Min(xScale, yScale), 2);

            var matrix = new ScaleTransform(scaleXY, scaleXY);
            strokeCollection.Transform(matrix.Value, scalePen);
        }
    }

    public static double RoundDown(double number, int decimalPlaces)
    {
        var scale = System.Math.Pow(10, decimalPlaces);
        return System.Math.Floor(number * scale) / scale;
    }
}
