namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls
{
    /// <summary>
    /// Describes which of the calendar views to show: Days, Months, or Year.
    /// </summary>
    public enum FormCalendarMode
    {
        /// <summary>
        /// Show the month days calendar view.
        /// </summary>
        Month,

        /// <summary>
        /// Show the months of the year view.
        /// </summary>
        Year,

        /// <summary>
        /// Show the decade view of years.
        /// </summary>
        Decade,
    }
}
