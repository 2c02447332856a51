/*
 * Shows an expanded incident with a map whose left edge stays clear of the overlaid panels. Every
 * event that changes map or panel visibility calls UpdateMapInsets, which sets one shared inset on
 * the map. Show-detail commands are passed on to the view model's ShowChildDetailsCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.Core.Mapping.Views.Controls;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.Views.Commands;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents
{
  public partial class CadExpandedIncidentView : UserControl
  {
    /// <summary>
    /// Every update uses this one key, so each call changes the same inset entry.
    /// </summary>
    private const string MapInsetKey = "CadIncidentMapInsetKey";

    public CadExpandedIncidentView()
    {
      InitializeComponent();

      // Keeps the scroll position of this view's sticky bottom lists in sync.
      StickyBottomList.SetScrollSyncSource(this, new StickyBottomList.Sync());

      MasterDetailsCommands.AddShowDetailCommandBinding(this, ShowDetails);

      Loaded += OnLoaded;
    }

    private void ShowDetails(object sender, ExecutedRoutedEventArgs e)
    {
      // A handler nearer the source has already dealt with this command.
      if (e.Handled)
        return;

      var viewModel = DataContext as CadExpandedIncidentViewModel;
      if (viewModel != null && viewModel.ShowChildDetailsCommand.CanExecute(e.Parameter))
        viewModel.ShowChildDetailsCommand.Execute(e.Parameter);

      // Marked handled even when there is no view model or the command refuses, so routing stops
      // here.
      e.Handled = true;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      UpdateMapInsets();
    }

    private void MapContainer_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      UpdateMapInsets();
    }

    private void DetailPanelContainer_OnIsShownChanged(object sender, RoutedEventArgs e)
    {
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

    private void UpdateMapInsets()
    {
      // Does nothing until the view is loaded or while the map is hidden; OnLoaded and the
      // visibility handler run it again later.
      if (!IsLoaded || !MapContainer.IsVisible)
        return;

      var detailBarWidth = DetailPanelContainer.IsShown ? DetailPanel.Width : 0;
      var listsPanelWidth = ListsPanelContainer.IsExpanded ? ListsPanelContentContainer.Width : 0;

      // Both panels sit on the left, so the wider one sets the inset: detail 320 with lists
      // collapsed gives 320, and 320 with 400 gives 400.
      var inset = Math.Max(detailBarWidth, listsPanelWidth);
      IncidentMapControl.AddOrUpdateInsetItem(MapInsetKey, new Thickness(inset, 0, 0, 0));
    }
  }
}
