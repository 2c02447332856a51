namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls
{
    /// <summary>
    /// Describes the options for an implementation of the <see cref="BaseDateTimeControl"/>.
    /// </summary>
    public enum DateTimeMode
    {
        /// <summary>
        /// The control or implementation is a date only control/implementation.
        /// </summary>
        Date,

        /// <summary>
        /// The control or implementation is a date and a time control/implementation.
        /// </summary>
        DateTime,

        /// <summary>
        /// The control or implementation is a time only control/implementation.
        /// </summary>
        Time,

        /// <summary>
        /// The control or implementation is a year month only control/implementation.
        /// </summary>
        YearMonth,
    }
}
