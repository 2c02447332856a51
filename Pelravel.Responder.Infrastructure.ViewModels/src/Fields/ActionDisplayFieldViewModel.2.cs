/*
 * Display field with attached commands. VisibleCommands and HasVisibleCommands filter on IsVisible
 * each time they are read, and a call with no commands gives an empty params array, so both then
 * report nothing.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.ViewModels.Fields;

public class ActionDisplayFieldViewModel : DisplayFieldViewModel
{
    public IEnumerable<ActionDisplayFieldCommandViewModel> Commands { get; }
    public IEnumerable<ActionDisplayFieldCommandViewModel> VisibleCommands => Commands.Where(x => x.IsVisible);
    public bool HasVisibleCommands => VisibleCommands.Any();

    public ActionDisplayFieldViewModel(string label, string value, params ActionDisplayFieldCommandViewModel[] commands) : base(label, value)
    {
        Commands = commands;
    }
}
