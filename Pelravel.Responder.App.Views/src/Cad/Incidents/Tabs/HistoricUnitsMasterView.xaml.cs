/*
 * Code-behind for the past-units list view; all of its layout lives in its XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs
{
    /// <summary>
    /// Interaction logic for HistoricUnitsMasterView.xaml
    /// </summary>
    public partial class HistoricUnitsMasterView : UserControl
    {
        public HistoricUnitsMasterView()
        {
            // Builds the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
