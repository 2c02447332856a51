/*
 * Base for dialog view models shown in an IDialogRegion. The region-facing OnShown stores the
 * region and reads the "DialogTag" navigation parameter into Tag before it calls the overridable
 * OnShown, so subclasses see both already set. Close opens a CloseDialog user-action scope and
 * asks the stored region to close this dialog. IsNavigationTarget and CanClose default to true.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using static Pelravel.Responder.Infrastructure.ViewModels.Logging.UserAction;

namespace Pelravel.Responder.Infrastructure.ViewModels.Dialogs;

public abstract class BaseDialogViewModel : LoggingBaseViewModel, IDialog
{
    private string _title;
    private ActionCommand _closeCommand;
    private IDialogRegion _region;
    private bool _isPublicFacing;
    private object _tag;

    protected BaseDialogViewModel(ILogger<BaseDialogViewModel> logger) : base(logger)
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
    /// Created on first access and then reused, so bindings always get the same instance.
    /// </summary>
    public ActionCommand CloseCommand => _closeCommand ??= new ActionCommand(Close);

    public bool IsNavigationTarget(IDialogRegion region, NavigationParameters p)
    {
        return IsNavigationTarget(p);
    }

    public virtual bool IsNavigationTarget(NavigationParameters p)
    {
        return true;
    }

    public virtual bool CanClose()
    {
        return true;
    }

    public void OnShown(IDialogRegion region, NavigationParameters p)
    {
        _region = region;
        _tag = p.Get<object>("DialogTag");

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
        using var _ = BeginUserActionScope(CloseDialog);
        // Before OnShown has run, the region is null and nothing is closed, although the scope is
        // still opened.
        _region?.Close(this);
    }
}
