/*
 * Fluent setters that attach hooks to a logging command and return the same instance, keeping its
 * concrete type so calls can be chained after construction. Each setter overwrites its slot, so
 * the last call for a slot wins.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

public static class LoggingActionCommandBaseExtensions
{
    public static TCommand WithAdditionalScopes<TCommand>(this TCommand command,
        Action<ILogScope> configureScopeAction)
        where TCommand : LoggingActionCommandBase
    {
        // The scope action reaches the logger only at run time, when ConfigureScopes passes it to
        // BeginUserActionScope.
        command.ConfigureScopeAction = configureScopeAction;
        return command;
    }

    public static TCommand WithPostSuccessAction<TCommand>(
        this TCommand command,
        Action postSuccessAction)
        where TCommand : LoggingActionCommandBase
    {
        command.PostSuccessAction = postSuccessAction;
        return command;
    }

    public static TCommand WithErrorHandlingAction<TCommand>(this TCommand command,
        Action errorHandlingAction)
        where TCommand : LoggingActionCommandBase
    {
        command.ErrorHandlingAction = errorHandlingAction;
        return command;
    }

    public static TCommand WithPostErrorAction<TCommand>(
        this TCommand command,
        Action postErrorAction)
        where TCommand : LoggingActionCommandBase
    {
        command.PostErrorAction = postErrorAction;
        return command;
    }

    public static TCommand WithFinallyAction<TCommand>(this TCommand command,
        Action finallyAction)
        where TCommand : LoggingActionCommandBase
    {
        command.FinallyAction = finallyAction;
        return command;
    }

    public static TCommand WithShowToastErrorAction<TCommand>(this TCommand command,
        IUiContext uiContext) where TCommand : LoggingActionCommandBase
    {
        return WithShowToastErrorAction(command, uiContext, Resources.Infrastructure_UserActionError);
    }

    public static TCommand WithShowToastErrorAction<TCommand>(this TCommand command,
        IUiContext uiContext,
        string message)
        where TCommand : LoggingActionCommandBase
    {
        // Shares the ErrorHandlingAction slot with WithErrorHandlingAction, so whichever is called
        // last replaces the other. The message is captured now, and a null uiContext means no
        // toast is shown.
        command.ErrorHandlingAction = () => uiContext?.ToastNotificationService.ShowError(message);
        return command;
    }

    public static TCommand WithOptionalShowToastErrorAction<TCommand>(this TCommand command,
        IUiContext uiContext, bool showToast)
        where TCommand : LoggingActionCommandBase
    {
        // When showToast is false the command comes back untouched, so any error handler set
        // earlier is kept rather than cleared.
        return showToast
            ? WithShowToastErrorAction(command, uiContext)
            : command;
    }
}
