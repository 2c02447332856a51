using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Represents a pattern in which a <see cref="TimeDecayTextBlock"/> can
    /// use to determine when to update itself based on time passing.
    /// </summary>
    public interface ITimeDecayPattern
    {
        /// <summary>
        /// Determines if the given date matches the pattern for this
        /// <see cref="ITimeDecayPattern"/> instance.
        /// </summary>
        /// <param name="date">Date to check against.</param>
        bool IsMatch(DateTimeOffset date);

        /// <summary>
        /// Calculates the <see cref="TimeSpan"/> until a future check
        /// based on the beginning parameter <paramref name="date"/>.
        /// </summary>
        /// <param name="date">Beginning datetime.</param>
        TimeSpan NextCheck(DateTimeOffset date);

        /// <summary>
        /// Provides a display message for the given time using the
        /// pattern currently defined.
        /// </summary>
        /// <param name="date">Time to calculate message.</param>
        string DisplayText(DateTimeOffset date);
    }
}
