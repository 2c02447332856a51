/*
 * Dialog that offers a caller-supplied list of create-new options. OnShown takes the options and a
 * focus flag from the navigation parameters. It then wraps the list in the default collection
 * view, grouped by each item's Group and live-filtered on IsVisible, so items appear and disappear
 * as their visibility changes without the list being rebuilt. Destroy releases the collection
 * view.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Global.Main;

/// <summary>
/// CreateDialog view-model
/// </summary>
public class CreateDialogViewModel : BaseDialogViewModel, IDestructible
{
    /// <summary>
    /// Parameter key for the list of providers to display as an option
    /// </summary>
    public static string ProvidersParam = "ProvidersParam";

    /// <summary>
    /// Parameter key which indicates whether the caller should regain focus after this dialog closes.
    /// </summary>
    public static string ShouldReturnFocusOnCloseParam = "ReturnFocusOnCloseParam";

    /// <summary>
    /// Set only in OnShown and released in Destroy.
    /// </summary>
    private ICollectionView? _collectionView;

    /// <inheritdoc />
    public CreateDialogViewModel(ILogger<CreateDialogViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
        Title = Resources.App_CreateNew;
    }

    /// <summary>
    /// The available create menu items.
    /// </summary>
    [field: AllowNull]
    [field: MaybeNull]
    public List<CreateMenuItem> MenuItems { get; private set; }

    /// <summary>
    /// Indicates whether the caller should regain focus after this dialog closes.
    /// </summary>
    public bool ShouldReturnFocusOnClose { get; private set; }

    /// <inheritdoc />
    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        // A value that is not a bool becomes null through the as-cast and falls back to true, so
        // focus returns unless the caller passes false.
        ShouldReturnFocusOnClose = p[ShouldReturnFocusOnCloseParam] as bool? ?? true;

        // ToList is called directly on the result, so the caller must supply this parameter. The
        // copy gives the view a list owned by this dialog.
        MenuItems = p.Get<IEnumerable<CreateMenuItem>>(ProvidersParam).ToList();

        _collectionView = _uiContext.CollectionViewManager.GetDefaultView(MenuItems);
        // Items are grouped by the value of their Group property.
        _collectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(CreateMenuItem.Group)));

        // Registering IsVisible as a live-filtering property makes the view re-run the filter for
        // an item whenever that property changes on it.
        _collectionView.LiveFilteringProperties.Add(nameof(CreateMenuItem.IsVisible));
        _collectionView.IsLiveFiltering = true;

        // The cast assumes every entry is a CreateMenuItem, which holds because the view is built
        // over MenuItems.
        _collectionView.Filter += o => FilterItems((CreateMenuItem)o);
    }

    private bool FilterItems(CreateMenuItem createMenuItem) => createMenuItem.IsVisible;

    /// <inheritdoc />
    public void Destroy()
    {
        // Clearing the field makes a second Destroy do nothing.
        _collectionView?.Destroy();
        _collectionView = null;
    }
}
