/*
 * Base for view models that log and reach the UI services. It keeps the logger and the UI context
 * for subclasses, and CreateCommand builds commands that run inside a user-action log scope; with
 * showToast set, a failing command also shows the common error toast.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public class BaseLoggingViewModel : LoggingBaseViewModel
{
    protected readonly IUiContext _uiContext;

    public BaseLoggingViewModel(ILogger logger, IUiContext uiContext) : base(logger)
    {
        _uiContext = uiContext;
    }

    protected LoggingActionCommand CreateCommand(UserAction userAction, Action executeAction, Func<bool> canExecuteFunc = null, bool showToast = false) =>
        new LoggingActionCommand(_logger, userAction, executeAction, canExecuteFunc).WithOptionalShowToastErrorAction(_uiContext, showToast);

    protected LoggingActionCommand CreateCommand(UserAction userAction, Action<object> executeAction, Predicate<object> canExecutePredicate = null, bool showToast = false) =>
        new LoggingActionCommand(_logger, userAction, executeAction, canExecutePredicate).WithOptionalShowToastErrorAction(_uiContext, showToast);

    protected LoggingActionCommand<T> CreateCommand<T>(UserAction userAction, Action<T> executeAction, Func<T, bool> canExecuteFunc = null, bool showToast = false) =>
        new LoggingActionCommand<T>(_logger, userAction, executeAction, canExecuteFunc).WithOptionalShowToastErrorAction(_uiContext, showToast);

    protected AsyncLoggingActionCommand CreateCommand(UserAction userAction, Func<Task> executeTaskCreator, Func<bool> canExecuteFunc = null, bool showToast = false) =>
        new AsyncLoggingActionCommand(_logger, userAction, executeTaskCreator, canExecuteFunc).WithOptionalShowToastErrorAction(_uiContext, showToast);
}
