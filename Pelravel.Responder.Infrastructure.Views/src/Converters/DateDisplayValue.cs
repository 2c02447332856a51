namespace Pelravel.Responder.Infrastructure.Views.Converters;

/// <summary>
/// What output should be produced for <see cref="DateFriendlyConverter"/>.
/// </summary>
public enum DateDisplayValue
{
    /// <summary> Output should be Date mm/dd/yyyy hh:mm:ss tt. </summary>
    DateLongWithYearAndTime,

    /// <summary> Output should be full date timestamp  mm/dd/yyyy hh:mm. </summary>
    Timestamp,

    /// <summary> Output should show only hours and minutes hh:mm tt. </summary>
    Time,
}
