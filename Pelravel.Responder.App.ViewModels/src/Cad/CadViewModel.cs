/*
 * Keeps the CAD area's main navigation region and fills it with the monitor view the first time
 * the area is shown while the region is empty. Whenever the current session reports a CAD state
 * change, it closes every dialog and wizard tagged as CAD and returns the region to its root.
 * Construction subscribes to the session and registers the region. Destroy undoes both, disposes
 * the notifier and closes the CAD views directly. The region name and the tag string must match
 * between the places that use them.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Banners;
using Pelravel.Responder.App.ViewModels.Cad.Monitor;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using System.Linq;


namespace Pelravel.Responder.App.ViewModels.Cad;

/// <summary>
/// View model that manages high level CAD state
/// </summary>
/// <seealso cref="ICadViewModel" />
public class CadViewModel : BaseNavigationViewModel, ICadViewModel
{
    /// <summary>
    /// Backing field for MainRegion, assigned once in the constructor through SetProperty.
    /// </summary>
    private IMultiRegion _mainRegion;
    private readonly ICadNotifier _cadNotificationService;
    private readonly ICadCurrentSession _currentSession;

    /// <summary>
    /// Initializes a new instance of the <see cref="CadViewModel"/> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    /// <param name="cadService">The CAD service.</param>
    /// <param name="cadNotificationService">The CAD notification service.</param>
    /// <param name="uiContext">The UI context.</param>
    /// <param name="offlineBannerViewModel">The offline banner.</param>
    /// <param name="disconnectedBannerViewModel">The disconnected banner.</param>
    public CadViewModel(ILogger<CadViewModel> logger, ICadService cadService, ICadNotifier cadNotificationService,
        IUiContext uiContext, IOfflineBannerViewModel offlineBannerViewModel, ICadDisconnectedBannerViewModel disconnectedBannerViewModel)
        : base(logger, uiContext)
    {
        _cadNotificationService = cadNotificationService;
        // The session is read once and kept, so Destroy unsubscribes from the same object the
        // constructor subscribed to.
        _currentSession = cadService.CurrentSession;

        OfflineBanner = offlineBannerViewModel;
        DisconnectedBanner = disconnectedBannerViewModel;

        // Destroy removes the region by this same name, so the two strings must stay identical.
        MainRegion = _uiContext.NavigationService.RegionCollection.AddRetainingRegionByName("CadMainRegion");
        
        // This subscription lives until Destroy removes it.
        _currentSession.CadStateChanged += OnCadStateChanged;
    }

    /// <inheritdoc />
    public IOfflineBannerViewModel OfflineBanner { get; }

    /// <inheritdoc />
    public ICadDisconnectedBannerViewModel DisconnectedBanner { get; }

    /// <inheritdoc />
    public IMultiRegion MainRegion
    {
        get => _mainRegion;
        private set => SetProperty(ref _mainRegion, value);
    }

    /// <inheritdoc />
    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // Navigation happens only when the region has no current view, so coming back to the CAD
        // area keeps the view that was already there.
        if (MainRegion.Current == null)
        {
            MainRegion.Navigate<CadMonitorViewModel>();
        }
    }

    private void OnCadStateChanged(object source, CadState state)
    {
        // Closing is queued on the dispatch service instead of running inside the handler, and the
        // handler does not wait for it; the new state value is ignored.
        _uiContext.DispatchService.InvokeAsync(CloseCadViews);
    }

    private void CloseCadViews()
    {
        // ToList takes a snapshot first, so the loop does not enumerate OpenDialogs while
        // ForceClose is changing it.
        var cadDialogs = _uiContext.DialogService.Region.OpenDialogs.Where(IsCadDialog).ToList();
        foreach (var dialog in cadDialogs)
        {
            _uiContext.DialogService.ForceClose(dialog);
        }

        // However many tagged wizard items are open, only one ForceCloseWizard call is made, and
        // none when there are none.
        var cadWizardDialogs = _uiContext.OpenWizardItems().Any(IsCadWizardDialog);
        if (cadWizardDialogs)
        {
            _uiContext.DialogService.ForceCloseWizard();
        }

        // Runs after the dialogs and wizard are closed.
        MainRegion.ResetToRoot();
    }

    /// <summary>
    /// A dialog counts as CAD only when its Tag equals the string "CadDialogTag"; object.Equals
    /// returns false for a null Tag.
    /// </summary>
    private static bool IsCadDialog(IDialog dialog)
    {
        return Equals(dialog.Tag, "CadDialogTag");
    }

    private static bool IsCadWizardDialog(IWizardItemViewModel item)
    {
        return Equals(item.Tag, "CadDialogTag");
    }

    /// <inheritdoc />
    public override void Destroy()
    {
        // Unsubscribing first keeps a state change during teardown from queueing another
        // CloseCadViews.
        _currentSession.CadStateChanged -= OnCadStateChanged;

        _cadNotificationService.Dispose();

        // Here CloseCadViews runs at once instead of through the dispatch service.
        CloseCadViews();

        _uiContext.NavigationService.RegionCollection.RemoveRegionByName("CadMainRegion");
    }
}
