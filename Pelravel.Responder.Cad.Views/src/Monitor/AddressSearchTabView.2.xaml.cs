/*
 * Code-behind for a user control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views.Monitor
{
    /// <summary>
    /// Interaction logic for AddressSearchTabView.xaml
    /// </summary>
    public partial class AddressSearchTabView : UserControl
    {
        public AddressSearchTabView()
        {
            InitializeComponent();
        }
    }
}
