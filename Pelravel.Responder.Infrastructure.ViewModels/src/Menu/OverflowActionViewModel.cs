/*
 * Immutable view model pairing a label with a command for an action in an overflow list. The
 * constructors chain: a plain action gets an always-true can-execute function, and an action with
 * a function is wrapped in an ActionCommand.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
    public class OverflowActionViewModel : ViewModelBase
    {
        public OverflowActionViewModel(string label, Action command) : this(label, command, () => true)
        {
        }

        public OverflowActionViewModel(string label, Action command, Func<bool> canExec)
            : this(label, new ActionCommand(command, canExec))
        {
        }

        /// <summary>
        /// Stores a ready-made command as given.
        /// </summary>
        public OverflowActionViewModel(string label, ActionCommand command)
        {
            Label = label;
            Command = command;
        }

        public string Label { get; }

        public ActionCommand Command { get; }
    }
}
