/*
 * Keeps the map's left inset matched to the side panels laid over it. First load, panel expand,
 * collapse and show events, and visibility changes all call one method. That method takes the
 * widest open panel and writes it under a fixed key on the MapControl of the enclosing core view.
 * Before load, or with no map found, it does nothing.
 */
using System.Windows;
using static System.MathEx;
using Pelravel.Responder.Core.Mapping.Views.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Cad.Monitor;

/// <summary>
/// Interaction logic for CadMonitorMapView.xaml
/// </summary>
public partial class CadMonitorMapView
{
    private MapControl? _map;
    private const string MapInsetKey = "CadMonitorMapInsetKey";

    public CadMonitorMapView()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    public MapControl? Map => _map ??= FindMap();

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Looks the map up again on load, since a lookup made before the view joined its parent
        // may have found none.
        _map = FindMap();
        UpdateMapInsets();
    }

    private void ListsPanelContainer_OnExpanded(object sender, RoutedEventArgs e)
    {
        UpdateMapInsets();
    }

    private void ListsPanelContainer_OnCollapsed(object sender, RoutedEventArgs e)
    {
        UpdateMapInsets();
    }

    private void DetailPanelContainer_OnIsShownChanged(object sender, RoutedEventArgs e)
    {
        UpdateMapInsets();
    }

    private void CadMonitorMapView_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        UpdateMapInsets();
    }

    private void UpdateMapInsets()
    {
        if (!IsLoaded || Map is null)
        {
            return;
        }

        var details = DetailPanelContainer;
        var address = AddressPanelContainer;
        var lists = ListsPanelContainer;
        var detailsWidth = details.IsShown ? DetailPanel.Width : 0;
        var addressWidth = address.IsShown ? AddressPanel.Width : 0;
        var listsWidth = lists.IsExpanded ? MonitorContentContainer.Width : 0;
        // With details shown at 320 and lists expanded at 400, the inset is 400; a hidden view
        // resets it to 0.
        var left = IsVisible ? Max(detailsWidth, listsWidth, addressWidth) : 0;
        Map.AddOrUpdateInsetItem(MapInsetKey, new Thickness(left, 0, 0, 0));
    }

    private MapControl? FindMap() => this.FindVisualParent<CadMonitorCoreView>()?.MapControl;
}
