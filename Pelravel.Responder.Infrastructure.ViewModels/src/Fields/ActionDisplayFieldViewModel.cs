/*
 * A display field that carries a set of actions and gives the view only the visible ones.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.ViewModels.Fields;

public class ActionDisplayFieldViewModel : DisplayFieldViewModel
{
    public IEnumerable<ActionDisplayFieldCommandViewModel> Commands { get; }

    /// <summary>
    /// Recomputed on every access, not cached. When no commands are passed, Commands is an empty
    /// array and HasVisibleCommands is false.
    /// </summary>
    public IEnumerable<ActionDisplayFieldCommandViewModel> VisibleCommands => Commands
        .Where(x => x.IsVisible);

    public bool HasVisibleCommands => VisibleCommands.Any();

    public ActionDisplayFieldViewModel(string label, string value, params ActionDisplayFieldCommandViewModel[] commands) : base(label, value)
    {
        Commands = commands;
    }
}
