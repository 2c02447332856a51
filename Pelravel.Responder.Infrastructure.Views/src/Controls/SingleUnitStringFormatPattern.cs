/*
 * Base for patterns with a separate format for a count of exactly one unit. SingleUnitStringFormat
 * returns StringFormat whenever its own value is unset or empty, so subclasses get a usable format
 * once StringFormat is set.
 */
using System.Diagnostics.CodeAnalysis;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

[SuppressMessage("Major Code Smell", "S3904:Constructor should be defined", Justification = "Inherited")]
public abstract class SingleUnitStringFormatPattern : TimeDecayPattern
{
    private string? _singleUnitStringFormat;

    public string? SingleUnitStringFormat
    {
        get => string.IsNullOrEmpty(_singleUnitStringFormat) ? StringFormat : _singleUnitStringFormat;
        set => _singleUnitStringFormat = value;
    }
}
