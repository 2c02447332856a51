/*
 * Creates the named bottom-bar region and tracks whether it should show in the root window. The
 * flag is recomputed each time the dialog service's region opens or closes a dialog. It is true
 * only while at least one dialog is open and none of the open dialogs is public facing.
 */
using System.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Global.Main;

/// <summary>
///     View-Model for the Region Collection located above the Bottom Bar
/// </summary>
public class BottomBarRegionViewModel : BaseViewModel
{
    private readonly IUiContext _uiContext;
    private bool _isVisibleInRoot;

    /// <inheritdoc />
    public BottomBarRegionViewModel(IUiContext uiContext)
    {
        _uiContext = uiContext;
        // The region is registered under this fixed name, so views and navigation must use the
        // same string to reach it.
        Region = uiContext.NavigationService.RegionCollection.AddRegionByName("BottomBarRegion");

        uiContext.DialogService.Region.DialogOpened += DialogCollectionChanged;
        uiContext.DialogService.Region.DialogClosed += DialogCollectionChanged;
    }

    /// <summary>
    ///     Represents the Bottom Bar Region.
    /// </summary>
    public IRegion Region { get; }

    /// <summary>
    ///     The visibility state of the root window.
    /// </summary>
    public bool IsVisibleInRoot
    {
        get => _isVisibleInRoot;
        private set => SetProperty(ref _isVisibleInRoot, value);
    }

    private void DialogCollectionChanged(object? sender, IDialog dialog)
    {
        UpdateVisibility();
    }

    private void UpdateVisibility()
    {
        // With one private dialog open the flag is true, and it turns false once a public-facing
        // dialog opens beside it. With all dialogs closed it is false, because HasDialogs is
        // tested first and All would be true on an empty list. Until the first open or close
        // event, the flag keeps its default of false.
        IsVisibleInRoot = _uiContext.DialogService.Region.HasDialogs && _uiContext.DialogService.Region.OpenDialogs.All(x => !x.IsPublicFacing);
    }
}
