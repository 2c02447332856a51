/*
 * Pairs a shortcut string with a command; both are set once at construction.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;

public class ShortcutCommand(string shortcut, ICommand command)
{
    public string   Shortcut { get; } = shortcut;
    public ICommand Command  { get; } = command;
}
