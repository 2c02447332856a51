/*
 * Tells whether one frame of a touch manipulation scales (a pinch) or translates (a pan): a frame
 * scales when its scale factor differs from 1 on either axis, and translates when it moves at all.
 */
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Core.Mapping.Views.Behaviours;

public static class ManipulationDeltaExtensions
{
    public static bool HasScaleUpdate(this ManipulationDeltaEventArgs e) => e.DeltaManipulation.Scale != new Vector(1, 1);

    public static bool HasTranslateUpdate(this ManipulationDeltaEventArgs e) => e.DeltaManipulation.Translation != new Vector(0, 0);
}
