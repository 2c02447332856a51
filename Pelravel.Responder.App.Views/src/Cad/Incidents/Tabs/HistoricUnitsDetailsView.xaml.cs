/*
 * Code-behind for the past-units detail view, whose content lives entirely in its XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs
{
    /// <summary>
    /// Interaction logic for HistoricUnitsDetailsView.xaml
    /// </summary>
    public partial class HistoricUnitsDetailsView :UserControl
    {
        public HistoricUnitsDetailsView()
        {
            // Builds the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
