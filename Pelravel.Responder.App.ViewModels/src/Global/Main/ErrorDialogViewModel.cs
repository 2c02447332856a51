/*
 * Dialog view-model that shows an error: a friendly message for the user plus the raw error
 * message, which can be copied to the clipboard. Both messages arrive as navigation parameters in
 * OnShown, keyed by the public constants that callers such as ErrorDisplayer use. The friendly
 * text falls back to a generic resource message, and the title is always the exception title.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Global.Main;

/// <summary>
/// ErrorDialog view-model
/// </summary>
public class ErrorDialogViewModel : BaseDialogViewModel
{
    /// <summary>
    /// ErrorMessage navigation parameter name
    /// </summary>
    public const string ErrorMessageParameterName = "ErrorMessage";

    /// <summary>
    /// FriendlyMessage navigation parameter name
    /// </summary>
    public const string FriendlyMessageParameterName = "FriendlyMessage";

    /// <summary>
    /// Backing fields for the bound properties. The command is created lazily on its first read.
    /// </summary>
    private string? _friendlyMessage;
    private string? _errorMessage;
    private bool _showErrorMessage;
    private LoggingActionCommand? _copyError;

    /// <inheritdoc />
    public ErrorDialogViewModel(
        ILogger<ErrorDialogViewModel> logger,
        IUiContext uiContext)
        : base(logger, uiContext)
    {
    }

    /// <summary>
    /// Friendly message to display to the user.
    /// </summary>
    public string? FriendlyMessage
    {
        get => _friendlyMessage;
        // The parameter-name constant is passed as the changed property's name. That works only
        // because its value equals nameof(FriendlyMessage), so renaming either one breaks change
        // notification.
        set => SetProperty(ref _friendlyMessage, value, FriendlyMessageParameterName);
    }

    /// <summary>
    /// Error message to display to the user.
    /// </summary>
    public string? ErrorMessage
    {
        get => _errorMessage;
        // Same pairing as above: the constant's value must stay equal to the property name.
        set => SetProperty(ref _errorMessage, value, ErrorMessageParameterName);
    }

    /// <summary>
    /// Whether the error message should be shown.
    /// </summary>
    public bool ShowErrorMessage
    {
        get => _showErrorMessage;
        set => SetProperty(ref _showErrorMessage, value);
    }

    /// <summary>
    /// Copies the current error to the clipboard
    /// </summary>
    public LoggingActionCommand CopyError => _copyError ??= new LoggingActionCommand(_logger, UserAction.CopyErrorToClipboard, () =>
    {
        // Copies only the raw ErrorMessage, never the friendly text, and that value may be null
        // when no error parameter was given.
        _uiContext.ClipboardManager.SetText(ErrorMessage, true);
    });

    /// <inheritdoc />
    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        // Unlike the friendly message on the next line, no fallback is applied here.
        ErrorMessage = p.Get<string>(ErrorMessageParameterName);
        // For example, ErrorDisplayer passes only ErrorMessage, so FriendlyMessage ends up as the
        // generic unexpected-exception text.
        FriendlyMessage = p.Get<string>(FriendlyMessageParameterName) ?? Resources.App_UnexpectedExceptionMessage;
        // The title does not depend on any parameter.
        Title = Resources.App_ExceptionTitle;
    }
}
