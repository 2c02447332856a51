/*
 * An IDynamicLabel with fixed text: ValueChanged is never raised and Dispose releases nothing.
 */
namespace Pelravel.Responder.Infrastructure.Util.Text;

public class StaticDynamicLabel(string label) : IDynamicLabel
{
    public string Value { get; init; } = label;

    public event EventHandler? ValueChanged;

    public void Dispose()
    {
        // Empty dispose for statics
    }
}
