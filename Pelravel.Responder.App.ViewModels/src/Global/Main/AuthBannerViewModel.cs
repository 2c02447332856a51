/*
 * Drives a banner that is shown while the connection to the server is not authenticated.
 * Visibility is recomputed from three inputs: the comms state, whether the page just navigated to
 * in a region asks for a dismissible banner, and whether the user has dismissed it. The view-model
 * subscribes to comms state changes and to region add and remove events, and it hooks each added
 * region's Navigated event. Destroy undoes the comms, region-collection and Navigated
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Global.Main;

/// <summary>
/// AuthBanner view-model
/// </summary>
public class AuthBannerViewModel : BaseLoggingViewModel, IDestructible
{
    private bool _isDismissible;
    private bool _isDismissed;
    private ActionCommandBase? _dismissCommand;
    private bool _isVisible;
    private readonly List<IRegion> _hookedRegions = new();

    // Always default to true since RegionViewModel::OnShown is invoked after navigation
    private bool _isPrimary = true;

    /// <inheritdoc />
    public AuthBannerViewModel(ILogger<AuthBannerViewModel> logger, ICommsStateViewModel commsState, IUiContext uiContext)
        : base(logger, uiContext)
    {
        CommState = commsState;

        CommState.StateChanged += CommStateOnStateChanged;
        // Only regions added after this point get a Navigated handler, and each one is unhooked
        // again when it is removed.
        _uiContext.NavigationService.RegionCollection.RegionAdded += RegionCollectionOnRegionAdded;

        _uiContext.NavigationService.RegionCollection.RegionRemoved += RegionCollectionOnRegionRemoved;

        // Sets the starting visibility. IsDismissible starts false, so at first the banner shows
        // whenever the connection is not authenticated.
        UpdateVisibility();
    }

    /// <summary>
    /// State of the connection to the server
    /// </summary>
    public ICommsStateViewModel CommState { get; }

    /// <summary>
    /// Whether the banner is visible
    /// </summary>
    public bool IsVisible
    {
        get => _isVisible;
        private set => SetProperty(ref _isVisible, value);
    }

    /// <summary>
    /// Whether the banner can be dismissed
    /// </summary>
    public bool IsDismissible
    {
        get => _isDismissible;
        private set
        {
            if (SetProperty(ref _isDismissible, value))
            {
                // The dismiss command's enabled state depends on this value, so it is re-queried
                // only when the value actually changes. Before the command is first read there is
                // nothing to notify.
                _dismissCommand?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Whether the banner has been dismissed
    /// </summary>
    public bool IsDismissed
    {
        get => _isDismissed;
        private set => SetProperty(ref _isDismissed, value);
    }

    /// <summary>
    /// Whether the banner is being displayed in the primary or the secondary region
    /// </summary>
    public bool IsPrimary
    {
        get => _isPrimary;
        set => SetProperty(ref _isPrimary, value);
    }

    /// <summary>
    /// Command to hide the banner
    /// </summary>
    public ICommand DismissCommand => _dismissCommand ??= CreateCommand(UserAction.DismissAuthBanner, Dismiss, () => IsDismissible, true);

    private void RegionCollectionOnRegionRemoved(object? sender, IRegion region)
    {
        region.Navigated -= RegionOnNavigated;
        _hookedRegions.Remove(region);
    }

    private void RegionCollectionOnRegionAdded(object? sender, IRegion region)
    {
        region.Navigated += RegionOnNavigated;
        _hookedRegions.Add(region);
    }

    private void RegionOnNavigated(object? sender, NavigationEventArgs e)
    {
        if (sender is IRegion region)
        {
            // The latest navigation in any hooked region decides whether the banner is
            // dismissible. Content that does not implement IDisplayDismissibleAuthBanner makes it
            // non-dismissible.
            var displayDismissibleBanner = region.Current as IDisplayDismissibleAuthBanner;

            // Dismissible only when the content opts in and its ShowDismissibleBanner flag is also
            // true.
            IsDismissible = displayDismissibleBanner != null && displayDismissibleBanner.ShowDismissibleBanner;

            // For example, after a dismissal, a page that allows dismissing keeps the banner
            // hidden because IsDismissed is still true. A page that does not allow it shows the
            // banner again while not authenticated.
            UpdateVisibility();
        }
    }

    private void CommStateOnStateChanged(object? sender, EventArgs e)
    {
        // Any state change raised while not authenticated clears the dismissal, so a banner the
        // user dismissed shows again on the next such change.
        if (CommState.NotAuthenticated)
        {
            // We need to un-dismiss the banner once it isn't displayed anymore
            IsDismissed = false;
        }

        UpdateVisibility();
    }

    private void Dismiss()
    {
        // Checked again here because the command can be invoked without its CanExecute being
        // consulted.
        if (IsDismissible)
        {
            IsDismissed = true;
            UpdateVisibility();
        }
    }

    private void UpdateVisibility()
    {
        // Authenticated means always hidden. Not authenticated means visible unless the banner is
        // both dismissible and dismissed. The fields are read directly, so values set just before
        // the call are seen.
        IsVisible = CommState.NotAuthenticated && (!_isDismissible || !_isDismissed);
    }

    /// <inheritdoc />
    public void Destroy()
    {
        // Removes the three subscriptions made in the constructor and the Navigated handlers of
        // regions still hooked, so nothing reaches this view-model through those events.
        CommState.StateChanged -= CommStateOnStateChanged;

        foreach (var region in _hookedRegions)
        {
            region.Navigated -= RegionOnNavigated;
        }

        _hookedRegions.Clear();

        _uiContext.NavigationService.RegionCollection.RegionAdded -= RegionCollectionOnRegionAdded;
        _uiContext.NavigationService.RegionCollection.RegionRemoved -= RegionCollectionOnRegionRemoved;
    }
}
