/*
 * Keeps the map's left inset in step with whichever side panel is showing, giving the detail panel
 * precedence over the tab container.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadMonitorView.xaml
/// </summary>
public partial class CadMonitorView : UserControl
{
    private AnimatedContentControl? _tabContainer;
    /// <summary>
    /// Looked up in the tab control's visual tree on first access, then cached for later calls.
    /// </summary>
    public AnimatedContentControl TabContainer => _tabContainer ??= UIHelper.FindVisualChild<AnimatedContentControl>(TabControl);

    public CadMonitorView()
    {
        InitializeComponent();

        // Runs once at construction so the starting insets match the panels' initial visibility.
        UpdateMapInsets();
    }

    private void SidePanelContainer_OnIsShownChanged(object sender, RoutedEventArgs e) => UpdateMapInsets();

    private void UpdateMapInsets()
    {
        AnimatedContentControl detailPanel = DetailPanelContainer;
        AnimatedContentControl tabContainer = TabContainer;

        // The detail panel replaces the tab container on the left side, so after each update at
        // most one of them is registered as an inset.
        if (detailPanel.IsShown)
        {
            MapControl.RemoveInsetItem(tabContainer, Core.Mapping.Views.Controls.InsetSide.Left);
            MapControl.AddInsetItem(detailPanel, Core.Mapping.Views.Controls.InsetSide.Left);
        }
        else
        {
            MapControl.RemoveInsetItem(detailPanel, Core.Mapping.Views.Controls.InsetSide.Left);
            if (tabContainer.IsShown)
            {
                MapControl.AddInsetItem(tabContainer, Core.Mapping.Views.Controls.InsetSide.Left);
            }
            else
            {
                MapControl.RemoveInsetItem(tabContainer, Core.Mapping.Views.Controls.InsetSide.Left);
            }
        }
    }
}
