/*
 * The map view of one map context: the context's controller is attached to the inner MapView,
 * which the lazy-load behaviour reveals. Panels laid over the map register as inset items, by key
 * with a margin or by element with the side it covers, and the view's insets take the widest
 * margin on each side, so centring keeps what it centres clear of the panels.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.Core.Mapping.Views.Controls;

/// <summary>
/// Interaction logic for MapControl.xaml
/// </summary>
public partial class MapControl : UserControl
{
    public static readonly DependencyProperty ContextProperty =
        DependencyProperty.Register(nameof(Context), typeof(IMapContext), typeof(MapControl), new PropertyMetadata(null));

    private readonly Dictionary<object, Thickness> _insetItems = new();

    public MapControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Gets or sets the map context whose controller drives the map.
    /// </summary>
    public IMapContext Context
    {
        get => (IMapContext)GetValue(ContextProperty);
        set => SetValue(ContextProperty, value);
    }

    /// <summary>
    /// Gets or sets whether a route is shown on the map.
    /// </summary>
    public bool IsRouting { get; set; }

    /// <summary>
    /// Gets or sets whether the shown route is being navigated.
    /// </summary>
    public bool IsTracking { get; set; }

    /// <summary>
    /// Adds or replaces the margin that the item under the key covers.
    /// </summary>
    public void AddOrUpdateInsetItem(string key, Thickness inset)
    {
        _insetItems[key] = inset;
        UpdateViewInsets();
    }

    /// <summary>
    /// Adds an element laid over the given side of the map; it covers its width on that side.
    /// </summary>
    public void AddInsetItem(FrameworkElement item, InsetSide side)
    {
        _insetItems[item] = side == InsetSide.Left
            ? new Thickness(item.ActualWidth, 0, 0, 0)
            : new Thickness(0, 0, item.ActualWidth, 0);
        UpdateViewInsets();
    }

    /// <summary>
    /// Removes an element added through <see cref="AddInsetItem"/>.
    /// </summary>
    public void RemoveInsetItem(FrameworkElement item, InsetSide side)
    {
        if (_insetItems.Remove(item))
        {
            UpdateViewInsets();
        }
    }

    private void UpdateViewInsets()
    {
        var insets = _insetItems.Values.ToList();
        _mapView.ViewInsets = new Thickness(
            insets.Select(x => x.Left).DefaultIfEmpty().Max(),
            insets.Select(x => x.Top).DefaultIfEmpty().Max(),
            insets.Select(x => x.Right).DefaultIfEmpty().Max(),
            insets.Select(x => x.Bottom).DefaultIfEmpty().Max());
    }
}
