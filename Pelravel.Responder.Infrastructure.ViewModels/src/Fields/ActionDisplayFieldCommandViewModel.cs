/*
 * An immutable description of one action offered on a display field: its command, label, icon,
 * tooltip, visibility and display style. The style defaults to Hyperlink.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.Fields;

public class ActionDisplayFieldCommandViewModel
{
    public ActionDisplayFieldCommandViewModel(
        ICommand command,
        string label,
        string icon,
        string toolTip,
        bool isVisible,
        ActionDisplayType displayType = ActionDisplayType.Hyperlink)
    {
        Label = label;
        Icon = icon;
        Command = command;
        ToolTip = toolTip;
        // Fixed at construction. ActionDisplayFieldViewModel filters its commands on this flag.
        IsVisible = isVisible;
        DisplayType = displayType;
    }

    public string Label { get; }
    public string Icon { get; }
    public ICommand Command { get; }
    public bool IsVisible { get; }
    public string ToolTip { get; }
    public ActionDisplayType DisplayType { get; }
}
