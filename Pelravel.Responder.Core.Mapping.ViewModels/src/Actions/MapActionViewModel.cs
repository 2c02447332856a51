using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Actions;

/// <summary> Describes an available action for a map. </summary>
/// <param name="label">The name of the action.</param>
/// <param name="icon">The name of the icon to represent the action. This represents the name of an embedded SVG resource from the currently running project.</param>
/// <param name="command">The command for executing the action</param>
public class MapActionViewModel(string label, string icon, ActionCommandBase command) : BaseViewModel
{
    /// <summary> The name of the action. </summary>
    public string Label { get; } = label;

    /// <summary> The name of the icon to represent the action. This represents the name of an embedded SVG resource from the currently running project. </summary>
    public string Icon { get; } = icon;

    /// <summary> The command for executing the action </summary>
    public ActionCommandBase Command { get; } = command;
}
