/*
 * Detects a double tap by comparing each touch with the previous one, whose position and time the
 * caller keeps in ref variables that are overwritten on every call.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Helpers;

public static class TouchHelper
{
    private const double DoubleClickSize = 40;

    [DllImport("user32.dll")]
    private static extern uint GetDoubleClickTime();

    public static bool IsDoubleTouch(TouchEventArgs e, FrameworkElement container,
        ref Point? touchPos, ref int? touchTime)
    {
        var prevTouchPos = touchPos;
        var currentTouchPos = e.GetTouchPoint(container).Position;
        touchPos = currentTouchPos;

        var prevTouchTime = touchTime;
        var currentTimestamp = e.Timestamp;
        touchTime = currentTimestamp;

        // The first touch only stores state. After that, a double tap needs under 40 units between
        // points and a gap below the system double-click time, for example 10 units and 300 ms
        // with a 500 ms setting; the stored state is not reset, so a quick third tap also counts.
        if (prevTouchPos != null && prevTouchTime != null)
        {
            var distanceBetweenPoints = GetDistanceBetweenPoints(currentTouchPos, prevTouchPos.Value);
            var log = currentTimestamp - prevTouchTime.Value;
            return distanceBetweenPoints < DoubleClickSize && log < GetDoubleClickTime();
        }

        return false;
    }

    public static double GetDistanceBetweenPoints(Point p, Point q)
    {
        var a = p.X - q.X;
        var b = p.Y - q.Y;
        return Math.Sqrt(a * a + b * b);
    }
}
