/*
 * Code-behind for a user control in the Monitor namespace; the constructor only loads its markup
 * and holds no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.Cad.Views.Monitor
{
    /// <summary>
    /// Interaction logic for IncidentsAndUnitsSearchTabView.xaml
    /// </summary>
    public partial class IncidentsAndUnitsSearchTabView : UserControl
    {
        public IncidentsAndUnitsSearchTabView()
        {
            InitializeComponent();
        }
    }
}
