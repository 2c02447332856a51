/*
 * Adds a second format string that subclasses use instead of StringFormat for their single-unit
 * case.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls;

public abstract class SingleUnitStringFormatPattern : TimeDecayPattern
{
    public string SingleUnitStringFormat { get; set; }
}
