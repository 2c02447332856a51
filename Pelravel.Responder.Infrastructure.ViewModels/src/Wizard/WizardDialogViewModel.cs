/*
 * Hosts the wizard dialog and lets the current step customise it. The constructor registers a
 * retaining region named "WizardDialogRegion" and listens to its navigations. After each
 * navigation, the step's close and back commands, public-facing flag, dialog type and detail bar
 * choice are copied into the dialog, or reset to defaults when the target is not a wizard step.
 * Destroy undoes both the subscription and the region registration.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public class WizardDialogViewModel : BaseDialogViewModel, IDestructible
{
    private DialogType _dialogType;
    private bool _isDetailBarVisible;
    
    private ICommand? _closeCommandOverride;
    private ICommand? _backCommandOverride;
    
    public WizardDialogViewModel(ILogger<WizardDialogViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
        UiContext = uiContext;
        Region = UiContext.NavigationService.RegionCollection.AddRetainingRegionByName("WizardDialogRegion");
        Region.Navigated += RegionOnNavigated;
    }

    public IUiContext UiContext { get; }
    public IMultiRegion Region { get; }
    
    private ActionCommandBase? _backCommand;

    /// <summary>
    /// Created on first read; it is enabled only while Region.CanGoBack holds, and
    /// RegionOnNavigated re-queries that after every navigation in both branches.
    /// </summary>
    public ICommand BackCommand => _backCommand ??= CreateCommand(UserAction.GoBack, Back, () => Region.CanGoBack, true);
    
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
        // A step's back command replaces the region history step entirely, so the override must do
        // any navigation itself.
        if (_backCommandOverride is not null)
        {
            _backCommandOverride.Execute(null);
            return;
        }
        
        Region.GoBack();
    }

    public override void Close()
    {
        // Same rule for close: a step override suppresses the base dialog close.
        if (_closeCommandOverride is not null)
        {
            _closeCommandOverride?.Execute(null);
            return;
        }

        base.Close();
    }

    private void RegionOnNavigated(object? sender, NavigationEventArgs e)
    {
        if (e.NavigationTo is IWizardItemViewModel wizardItemViewModel)
        {
            _closeCommandOverride =  wizardItemViewModel.CloseCommand;
            _backCommandOverride = wizardItemViewModel.GoBackCommand;
            IsPublicFacing = wizardItemViewModel.IsPublicFacing;
            DialogType = wizardItemViewModel.DialogType;
            // Note the inversion: a step reporting HasDetailBar true gets IsDetailBarVisible
            // false, while non-wizard targets get true.
            IsDetailBarVisible = !wizardItemViewModel.HasDetailBar;
        }
        else
        {
            // Resetting keeps a previous step's overrides and flags from carrying over to a
            // non-wizard view in the region.
            _closeCommandOverride = null;
            _backCommandOverride = null;
            IsPublicFacing = false;
            DialogType = DialogType.FullHeight;
            IsDetailBarVisible = true;
        }
        
        _backCommand?.RaiseCanExecuteChanged();
    }

    public void Destroy()
    {
        Region.Navigated -= RegionOnNavigated;
        // Removes the region by the same name the constructor registered, so the next instance
        // registers it afresh.
        UiContext.NavigationService.RegionCollection.RemoveRegionByName("WizardDialogRegion");
    }
}
