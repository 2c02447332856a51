/*
 * Code-behind for a WPF user control; the constructor just loads its XAML through
 * InitializeComponent.
 */
namespace Pelravel.Responder.Search.Views.Search.Entity
{
    /// <summary>
    /// Interaction logic for EntityBarcodeScanView.xaml
    /// </summary>
    public partial class EntityBarcodeScanView : System.Windows.Controls.UserControl {
        public EntityBarcodeScanView() {
            this.InitializeComponent();
        }
    }
}
