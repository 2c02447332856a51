/*
 * One display rule for a date: whether it applies, the text to show, and how long to wait before
 * checking again.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls {
    public interface ITimeDecayPattern {
        bool IsMatch(DateTimeOffset date);
        TimeSpan NextCheck(DateTimeOffset date);
        string DisplayText(DateTimeOffset date);
    }
}
