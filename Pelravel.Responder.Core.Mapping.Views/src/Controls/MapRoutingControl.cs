/*
 * Shows the map's routing or tracking panel and keeps the enclosing MapControl's routing state in
 * step with it. A change to either Route or Tracker runs one handler. That handler finds the
 * MapControl among the visual ancestors and sets its IsRouting and IsTracking flags. It then
 * chooses this control's content, left-inset placement and visibility.
 */
using System.Windows;
using System.Windows.Controls;

using Pelravel.Responder.Infrastructure.Views.Helpers;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;

namespace Pelravel.Responder.Core.Mapping.Views.Controls;

/// <summary>
/// An adorner for the map supporting map routing.
/// </summary>
public class MapRoutingControl : ContentControl
{
    /// <summary>
    /// Both properties share one change callback, so setting either one re-evaluates the whole
    /// state from the current values of both.
    /// </summary>
    public static readonly DependencyProperty RouteProperty =
        DependencyProperty.Register(nameof(Route), typeof(IMapRoutingViewModel), typeof(MapRoutingControl),
            new PropertyMetadata(null, OnStateChanged));

    public static readonly DependencyProperty TrackerProperty =
        DependencyProperty.Register(nameof(Tracker), typeof(IMapTrackingViewModel), typeof(MapRoutingControl),
            new PropertyMetadata(null, OnStateChanged));

    /// <summary>
    /// Constructor.
    /// </summary>
    public MapRoutingControl()
    {
        // The control starts hidden and is shown only by the state handler once a Route value is
        // present.
        Visibility = Visibility.Hidden;

        // prevent user from accidentally focussing on this UI element!
        Focusable = false;
        IsTabStop = false;
    }

    /// <summary>
    /// Gets or sets the current routing view model.
    /// </summary>
    public IMapRoutingViewModel Route
    {
        get => (IMapRoutingViewModel)GetValue(RouteProperty);
        set => SetValue(RouteProperty, value);
    }

    /// <summary>
    /// Gets or sets the current tracking view model.
    /// </summary>
    public IMapTrackingViewModel Tracker
    {
        get => (IMapTrackingViewModel)GetValue(TrackerProperty);
        set => SetValue(TrackerProperty, value);
    }

    private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MapRoutingControl me)
        {
            me.OnStateChanged();
        }
    }

    private void OnStateChanged()
    {
        // If the control is not yet inside a MapControl in the visual tree, the change does
        // nothing and content and visibility stay as they were.
        var map = UIHelper.FindVisualParent<MapControl>(this);
        if (map != null)
        {
            map.IsRouting = Route != null;
            map.IsTracking = Tracker != null;
            // Tracking matters only while a route is set: with Tracker set but Route null, the
            // else branch clears the content and hides the control.
            if (map.IsRouting)
            {
                if (map.IsTracking)
                {
                    // Tracker takes priority over Route as content, and while tracking the control
                    // leaves the left inset instead of joining it.
                    Content = Tracker;
                    map.RemoveInsetItem(this, InsetSide.Left);
                }
                else
                {
                    Content = Route;
                    map.AddInsetItem(this, InsetSide.Left);
                }

                Visibility = Visibility.Visible;
            }
            else
            {
                Content = null;
                map.RemoveInsetItem(this, InsetSide.Left);
                Visibility = Visibility.Hidden;
            }
        }
    }
}
