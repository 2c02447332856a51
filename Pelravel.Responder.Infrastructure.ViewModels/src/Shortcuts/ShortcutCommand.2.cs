/*
 * Immutable pairing of a shortcut's display text with the command it triggers.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;

public class ShortcutCommand
{
    public ShortcutCommand(string shortcut, ICommand command)
    {
        Shortcut = shortcut;
        Command = command;
    }

    public string Shortcut { get; }

    public ICommand Command { get; }
}
