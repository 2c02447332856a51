/*
 * View model for a message dialog button that wraps an optional inner command in its own Command.
 * Executing the button runs the inner command when it allows execution, then closes the dialog
 * passed to LinkToDialog. The button listens to the inner command's CanExecuteChanged and
 * re-raises it on Command. Destroy unsubscribes and drops the inner command. Static factories
 * choose the style and mark default or cancel buttons.
 */
using System;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

public class MessageDialogButton : ViewModelBase, IDestructible
{
    /// <summary>
    /// Stays null until LinkToDialog is called; until then, executing the button skips closing.
    /// </summary>
    private IMessageDialog _dialog;
    private ICommand _command;
    
    public string Content { get; }
    public string Id { get; init; }
    public ActionCommand Command { get; }
    public bool IsDefault { get; private init; }
    public bool IsCancel { get; private init; }
    public MessageButtonStyle Style { get; }

    /// <summary>
    /// A null Action yields a null inner command, which leaves the button always executable;
    /// executing it only closes the dialog.
    /// </summary>
    public MessageDialogButton(string content, Action command, MessageButtonStyle style = MessageButtonStyle.Primary)
        : this(content, command == null ? null : new ActionCommand(command), style)
    {
    }
    
    public MessageDialogButton(string content, ICommand command, MessageButtonStyle style = MessageButtonStyle.Primary)
    {
        _command = command;
        Content = content;
        // Command wraps the button's own execute and can-execute methods and is created once. It
        // therefore stays the same object after Destroy clears the inner command.
        Command = new ActionCommand(ExecuteCommand, CanExecuteCommand);
        Style = style;

        HookCommand();
    }

    public void LinkToDialog(IMessageDialog dialog)
    {
        _dialog = dialog;
    }

    private bool CanExecuteCommand() => _command == null || _command.CanExecute(null);
    
    public void ExecuteCommand()
    {
        // The check is repeated here because ExecuteCommand is public and can be called directly,
        // not only through Command.
        if (!CanExecuteCommand()) return;
        
        _command?.Execute(null);
        // Close runs after the inner command, so the dialog stays open while that command
        // executes.
        _dialog?.Close();
    }

    public static MessageDialogButton DefaultButton(string content, Action command = null) => 
        DefaultButton(content, command != null ? new ActionCommand(command) : null);

    public static MessageDialogButton DefaultButton(string content, ActionCommand command) =>
        new(content, command, MessageButtonStyle.Primary) { IsDefault = true };

    public static MessageDialogButton CancelButton(string content, Action command = null) =>
        CancelButton(content, command != null ? new ActionCommand(command) : null);
    
    public static MessageDialogButton CancelButton(string content, ActionCommand command) =>
        new(content, command, MessageButtonStyle.Action) { IsCancel = true };
    
    public static MessageDialogButton SecondaryButton(string content, Action command = null) =>
        SecondaryButton(content, command != null ? new ActionCommand(command) : null);
    
    public static MessageDialogButton SecondaryButton(string content, ActionCommand command) =>
        new(content, command, MessageButtonStyle.Secondary);
    
    public static MessageDialogButton ActionButton(string content, Action command = null) =>
        ActionButton(content, command != null ? new ActionCommand(command) : null);
    
    public static MessageDialogButton ActionButton(string content, ActionCommand command) =>
        new(content, command, MessageButtonStyle.Action);

    // A logging or other command keeps its own CanExecute, which the button follows.
    public static MessageDialogButton DefaultButton(string content, ICommand command) =>
        new(content, command, MessageButtonStyle.Primary) { IsDefault = true };

    public static MessageDialogButton SecondaryButton(string content, ICommand command) =>
        new(content, command, MessageButtonStyle.Secondary);

    public static MessageDialogButton ActionButton(string content, ICommand command) =>
        new(content, command, MessageButtonStyle.Action);


    #region Command Hook

    private void HookCommand()
    {
        if (_command != null)
            _command.CanExecuteChanged += CommandOnCanExecuteChanged;
    }

    private void UnHookCommand()
    {
        if (_command != null)
            _command.CanExecuteChanged -= CommandOnCanExecuteChanged;
    }

    private void CommandOnCanExecuteChanged(object sender, EventArgs e) => Command.RaiseCanExecuteChanged();

    #endregion

    #region Destroy

    public void Destroy()
    {
        UnHookCommand();
        
        // After Destroy, CanExecuteCommand sees null and returns true, and executing the button
        // only closes the dialog.
        _command = null;
    }

    #endregion
}
