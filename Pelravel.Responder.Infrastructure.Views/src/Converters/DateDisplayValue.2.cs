using System;

namespace Pelravel.Responder.Infrastructure.Views.Converters
{
    /// <summary>Converter property for determining the format of the DateTime being displayed.</summary>
    public enum DateDisplayValue
    {
        DateLongWithYearAndTime,
        Timestamp
    }
}
