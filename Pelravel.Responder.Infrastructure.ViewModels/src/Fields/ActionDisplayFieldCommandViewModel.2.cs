/*
 * Immutable button description for a display field. The command, label, icon, tooltip and
 * visibility are all fixed by the constructor, whose parameter order differs from the property
 * order.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.Fields;

public class ActionDisplayFieldCommandViewModel
{
    public string Label { get; }
    public string Icon { get; }
    public ICommand Command { get; }
    public bool IsVisible { get; }
    public string ToolTip { get; }

    public ActionDisplayFieldCommandViewModel(ICommand command, string label, string icon, string toolTip, bool isVisible)
    {
        Label = label;
        Icon = icon;
        Command = command;
        ToolTip = toolTip;
        IsVisible = isVisible;
    }
}
