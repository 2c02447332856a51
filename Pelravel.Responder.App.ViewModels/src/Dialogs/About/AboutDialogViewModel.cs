/*
 * Runs an About dialog whose content is a named navigation region, which starts on the update page
 * and can switch to a more-details page. The constructor registers the region and subscribes to
 * its navigation events. OnShown fills the region only when it is empty. Each navigation refreshes
 * the region-dependent properties and the title. OnClosed unsubscribes and removes the region.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Dialogs.About;

public class AboutDialogViewModel : BaseDialogViewModel
{
    private readonly IUiContext _uiContext;

    private ActionCommand _seeMoreCommand;

    private ActionCommand _backCommand;

    private ICommand _showHelpCommand;

    private ICommand _copyCommand;

    private bool _isHelpFlyoutOpen;

    public AboutDialogViewModel(ILogger<AboutDialogViewModel> logger, IUiContext uiContext)
        : base((ILogger<BaseDialogViewModel>)logger)
    {
        base.Title = Resources.App_AboutTitle;
        _uiContext = uiContext;
        // The literal "AboutRegion" must match the name passed to NavigateAsync and
        // RemoveRegionByName below, or navigation targets a different region.
        AboutRegion = _uiContext.NavigationService.RegionCollection.AddRetainingRegionByName("AboutRegion");
        AboutRegion.Navigated += AboutRegionOnNavigated;
    }

    public IMultiRegion AboutRegion { get; }

    /// <summary>
    /// True only while the update page is current, so the See More action is offered only from that
    /// page.
    /// </summary>
    public bool ShowSeeMore => AboutRegion.Current is UpdateViewModel;

    public bool IsHelpFlyoutOpen
    {
        get
        {
            return _isHelpFlyoutOpen;
        }
        set
        {
            SetProperty(ref _isHelpFlyoutOpen, value, "IsHelpFlyoutOpen");
        }
    }

    public ICommand SeeMoreCommand => _seeMoreCommand ??= new ActionCommand(ShowMore);

    /// <summary>
    /// Null unless the details page is current, so the binding has no command on the update page.
    /// </summary>
    public ICommand CopyDetailsCommand => (AboutRegion.Current as MoreDetailsViewModel)?.CopyInformationCommand;

    public ICommand ShowHelpCommand => _showHelpCommand ??= new ActionCommand(ShowHelp);

    public ICommand CopyCommand => _copyCommand ??= new ActionCommand(Copy);

    public bool CanGoBack => AboutRegion.CanGoBack;

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);
        // If the region already holds a page, no navigation happens and that page stays.
        if (AboutRegion.Current == null)
        {
            _uiContext.NavigationService.NavigateAsync<UpdateViewModel>("AboutRegion");
        }
    }

    private void ShowMore()
    {
        _uiContext.NavigationService.NavigateAsync<MoreDetailsViewModel>("AboutRegion");
    }

    private void ShowHelp()
    {
        IsHelpFlyoutOpen = true;
    }

    /// <summary>
    /// Any parameter that is not a string is ignored, so nothing reaches the clipboard.
    /// </summary>
    private void Copy(object copyText)
    {
        if (copyText is string s)
        {
            _uiContext.ClipboardManager.SetText(s, true);
        }
    }

    /// <summary>
    /// The computed properties raise no change notifications of their own, so each navigation
    /// raises them here.
    /// </summary>
    private void AboutRegionOnNavigated(object sender, NavigationEventArgs e)
    {
        RaisePropertyChanged("ShowSeeMore");
        RaisePropertyChanged("CopyDetailsCommand");
        RaisePropertyChanged("CanGoBack");
        _backCommand?.RaiseCanExecuteChanged();
        UpdateTitle();
    }

    private void UpdateTitle()
    {
        base.Title = ((AboutRegion.Current is MoreDetailsViewModel) ? Resources.App_AboutMoreDetailsTitle : Resources.App_AboutTitle);
    }

    public override void OnClosed()
    {
        base.OnClosed();
        AboutRegion.Navigated -= AboutRegionOnNavigated;
        // The handler is detached before the region is removed.
        _uiContext.NavigationService.RegionCollection.RemoveRegionByName("AboutRegion");
    }

    private bool CanExecuteBack()
    {
        return CanGoBack;
    }
}
