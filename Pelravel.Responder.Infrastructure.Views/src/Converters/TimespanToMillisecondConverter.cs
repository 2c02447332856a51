/*
 * Converts between a time span and its length in milliseconds, the unit of the playback slider.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

public static class TimespanToMillisecondConverter
{
    public static double TimespanToMilliseconds(TimeSpan timeSpan) => timeSpan.TotalMilliseconds;

    public static TimeSpan MillisecondsToTimespan(double milliseconds) => TimeSpan.FromMilliseconds(milliseconds);
}
