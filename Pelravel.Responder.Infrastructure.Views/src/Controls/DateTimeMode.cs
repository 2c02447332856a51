namespace Pelravel.Responder.Infrastructure.Views.Controls {
    /// <summary>
    /// The allowed values that can be selected.
    /// </summary>
    public enum DateTimeMode {
        /// <summary>
        /// Default mode. Allow the user select date value.
        /// </summary>
        Date,

        /// <summary>
        /// Allow the user select date and time value.
        /// </summary>
        DateTime,

        /// <summary>
        /// Allow the user select time value.
        /// </summary>
        Time,

        /// <summary>
        /// Allow the user select year and month.
        /// </summary>
        YearMonth
    }
}
