/*
 * Code-behind for the monitor areas dialog. The list of areas allows many selections, and its
 * selection is kept in step with the view model's SelectedAreas, which a list box cannot bind.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.MonitorAreas;

namespace Pelravel.Responder.App.Views.Cad.Monitor;

/// <summary>
/// Interaction logic for CadMonitorAreasDialog.xaml
/// </summary>
public partial class CadMonitorAreasDialog : UserControl
{
    public CadMonitorAreasDialog()
    {
        InitializeComponent();
    }

    private void AreasList_OnLoaded(object sender, RoutedEventArgs e)
    {
        // Shows the areas the session already monitors as selected.
        if (DataContext is CadMonitorAreasViewModel viewModel)
        {
            foreach (var area in viewModel.SelectedAreas.ToList())
            {
                AreasList.SelectedItems.Add(area);
            }
        }
    }

    private void AreasList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is not CadMonitorAreasViewModel viewModel)
        {
            return;
        }

        foreach (CadMonitorAreaViewModel area in e.RemovedItems)
        {
            viewModel.SelectedAreas.Remove(area);
        }

        foreach (CadMonitorAreaViewModel area in e.AddedItems)
        {
            if (!viewModel.SelectedAreas.Contains(area))
            {
                viewModel.SelectedAreas.Add(area);
            }
        }
    }
}
