/*
 * Hosts the wizard: a dialog that owns the "WizardDialogRegion" region and adapts to whichever
 * page that region navigates to. The constructor registers the region and subscribes to Navigated.
 * Each navigation copies the page's close and back overrides, public-facing flag, dialog type and
 * detail-bar setting, or restores defaults when the target is not a wizard page. Back and Close
 * run the page's override commands when present, and otherwise use region history and normal
 * dialog closing. Destroy undoes the subscription and the registration.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public class WizardDialogViewModel : BaseDialogViewModel, IDestructible
{
    private DialogType _dialogType;
    private bool _isDetailBarVisible;

    private ActionCommand _closeCommandOverride;
    private ActionCommand _backCommandOverride;
    private ActionCommand _backCommand;

    public WizardDialogViewModel(ILogger<WizardDialogViewModel> logger, IUiContext uiContext) : base(logger)
    {
        UiContext = uiContext;
        Region = UiContext.NavigationService.RegionCollection.AddRetainingRegionByName("WizardDialogRegion");
        Region.Navigated += RegionOnNavigated;
    }

    public IUiContext UiContext { get; }

    public IMultiRegion Region { get; }

    public ActionCommand BackCommand =>
        _backCommand ??=
            new ActionCommand(Back, () => BackVisible);

    /// <summary>
    /// Derived from region history and refreshed by the notifications at the end of
    /// RegionOnNavigated.
    /// </summary>
    public bool BackVisible => Region.CanGoBack;

    public DialogType DialogType
    {
        get => _dialogType;
        private set => SetProperty(ref _dialogType, value);
    }

    public bool IsDetailBarVisible
    {
        get => _isDetailBarVisible;
        private set => SetProperty(ref _isDetailBarVisible, value);
    }

    private void Back()
    {
        if (_backCommandOverride != null)
        {
            // The override replaces history navigation entirely, so the region does not also go
            // back.
            _backCommandOverride.Execute(null);
            return;
        }

        Region.GoBack();
    }

    public override void Close()
    {
        if (_closeCommandOverride != null)
        {
            // A page's CloseCommand takes over, and base.Close is skipped.
            _closeCommandOverride?.Execute(null);
            return;
        }

        base.Close();
    }

    private void RegionOnNavigated(object sender, NavigationEventArgs e)
    {
        if (e.NavigationTo is IWizardItemViewModel navigateTo)
        {
            _closeCommandOverride = navigateTo.CloseCommand;
            _backCommandOverride = navigateTo.GoBackCommand;
            IsPublicFacing = navigateTo.IsPublicFacing;
            DialogType = navigateTo.DialogType;
            // Inverted: a page that reports its own detail bar hides the dialog's detail bar.
            IsDetailBarVisible = !navigateTo.HasDetailBar;
        }
        else
        {
            _closeCommandOverride = null;
            _backCommandOverride = null;
            IsPublicFacing = false;
            DialogType = DialogType.FullHeight;
            IsDetailBarVisible = true;
        }
        
        // Region history has changed, so the back command's enabled state and BackVisible are
        // re-evaluated.
        BackCommand.RaiseCanExecuteChanged();
        RaisePropertyChanged(nameof(BackVisible));
    }

    public void Destroy()
    {
        Region.Navigated -= RegionOnNavigated;
        // After this, the wizard helpers no longer find the region and treat the wizard as empty.
        UiContext.NavigationService.RegionCollection.RemoveRegionByName("WizardDialogRegion");
    }
}
