/*
 * Drives an about dialog whose content lives in a named navigation region that the constructor
 * creates and OnClosed removes. On first show the region goes to the update page, and the see-more
 * command moves it to the details page. Each region navigation re-raises every property that
 * depends on the current page and resets the title, so the bindings follow the page.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.About;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Global.Dialogs.About;

public class AboutDialogViewModel : BaseDialogViewModel
{
    private LoggingActionCommand _seeMoreCommand;
    private ActionCommand _backCommand;
    private ICommand _showHelpCommand;

    private bool _isHelpFlyoutOpen;

    public AboutDialogViewModel(ILogger<AboutDialogViewModel> logger, IUiContext uiContext,
                                 SupportViewModel supportViewModel)
        : base(logger, uiContext)
    {
        SupportViewModel = supportViewModel;

        Title = Resources.App_AboutTitle;
        // The name "AboutRegion" is repeated in every navigation call and in the removal in
        // OnClosed. Changing it in one place but not the others breaks navigation or leaves the
        // region registered.
        AboutRegion = _uiContext.NavigationService.RegionCollection.AddRetainingRegionByName("AboutRegion");
        AboutRegion.Navigated += AboutRegionOnNavigated;
    }

    public Infrastructure.ViewModels.Navigation.IMultiRegion AboutRegion { get; }
    public SupportViewModel SupportViewModel { get; }

    /// <summary>
    /// This value is computed on read, so the view only sees a change when AboutRegionOnNavigated
    /// raises it.
    /// </summary>
    public bool ShowSeeMore => AboutRegion.Current is UpdateViewModel;

    public bool IsHelpFlyoutOpen
    {
        get => _isHelpFlyoutOpen;
        set => SetProperty(ref _isHelpFlyoutOpen, value);
    }

    public ICommand SeeMoreCommand =>
        _seeMoreCommand ?? (_seeMoreCommand = CreateCommand(UserAction.Additional, ShowMore));

    /// <summary>
    /// This is null unless the details page is current, so the bound copy action has no command on
    /// the update page.
    /// </summary>
    public ICommand CopyDetailsCommand =>
        (AboutRegion.Current as MoreDetailsViewModel)?.CopyInformationCommand;

    public ICommand ShowHelpCommand =>
        _showHelpCommand ?? (_showHelpCommand = CreateCommand(UserAction.Help, ShowHelp));

    public bool CanGoBack => AboutRegion.CanGoBack;

    public override void OnShown(Infrastructure.ViewModels.Navigation.Models.NavigationParameters p)
    {
        base.OnShown(p);

        // Navigation happens only when the region is empty, so showing the dialog again keeps the
        // page that was last shown.
        if (AboutRegion.Current == null)
            _uiContext.NavigationService.NavigateAsync<UpdateViewModel>("AboutRegion");
    }

    private void ShowMore()
    {
        _uiContext.NavigationService.NavigateAsync<MoreDetailsViewModel>("AboutRegion");
    }

    private void ShowHelp()
    {
        IsHelpFlyoutOpen = true;
    }

    private void AboutRegionOnNavigated(object sender, Infrastructure.ViewModels.Navigation.Models.NavigationEventArgs e)
    {
        RaisePropertyChanged(nameof(ShowSeeMore));
        RaisePropertyChanged(nameof(CopyDetailsCommand));
        RaisePropertyChanged(nameof(CanGoBack));
        _backCommand?.RaiseCanExecuteChanged();
        UpdateTitle();
    }

    private void UpdateTitle()
    {
        Title = AboutRegion.Current is MoreDetailsViewModel
            ? Resources.App_AboutMoreDetailsTitle
            : Resources.App_AboutTitle;
    }

    public override void OnClosed()
    {
        base.OnClosed();

        // The handler is detached before the region is removed, so the closed dialog stops
        // reacting to region navigation.
        AboutRegion.Navigated -= AboutRegionOnNavigated;
        _uiContext.NavigationService.RegionCollection.RemoveRegionByName("AboutRegion");
    }

    private bool CanExecuteBack()
    {
        return CanGoBack;
    }
}
