/*
 * Base class for dialog view-models. The region-taking OnShown stores the region and the optional
 * "DialogTag" parameter, then passes control to the overridable OnShown. Close later uses the
 * stored region to shut the dialog, inside a CloseDialog user-action log scope. Subclasses
 * override the hooks that take only parameters, plus CanClose; the region-taking methods are
 * fixed.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using static Pelravel.Responder.Infrastructure.ViewModels.Logging.UserAction;

namespace Pelravel.Responder.Infrastructure.ViewModels.Dialogs;

public abstract class BaseDialogViewModel : BaseLoggingViewModel, IDialog
{
    private string _title;
    private LoggingActionCommand _closeCommand;
    private IDialogRegion _region;
    private bool _isPublicFacing;
    private object _tag;

    protected BaseDialogViewModel(ILogger<BaseDialogViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    public string Title
    {
        get => _title;
        protected set => SetProperty(ref _title, value);
    }

    public bool IsPublicFacing
    {
        get => _isPublicFacing;
        protected set => SetProperty(ref _isPublicFacing, value);
    }

    public object Tag => _tag;

    /// <summary>
    /// Created on first access and cached, tagged with the Close user action.
    /// </summary>
    public ActionCommandBase CloseCommand => _closeCommand ??= CreateCommand(
        UserAction.Close,
        Close);

    /// <summary>
    /// Ignores the region and defers to the overridable overload, which accepts every request by
    /// default.
    /// </summary>
    public bool IsNavigationTarget(IDialogRegion region, NavigationParameters p)
    {
        return IsNavigationTarget(p);
    }
    
    public virtual bool IsNavigationTarget(NavigationParameters p)
    {
        return true;
    }

    public virtual bool CanClose() => true;

    public void OnShown(IDialogRegion region, NavigationParameters p)
    {
        _region = region;
        _tag = p.Get<object>("DialogTag");

        // The region and tag are stored before the hook runs, so overrides can already rely on Tag
        // and Close.
        OnShown(p);
    }

    public virtual void OnShown(NavigationParameters p)
    {
    }

    public virtual void OnPostShown(NavigationParameters p)
    {
    }

    public virtual void OnClosed()
    {
    }

    public virtual void Close()
    {
        using (BeginUserActionScope(CloseDialog))
        {
            _logger.LogInformation("Closing dialog {dialogType}", GetType().Name);
            // Until OnShown has run, _region is null, so this only logs.
            _region?.Close(this);
        }
    }
}
