/*
 * WPF user control code-behind whose constructor only loads the compiled XAML markup via
 * InitializeComponent.
 */
namespace Pelravel.Responder.Search.Views.Search.Entity
{
    /// <summary>
    /// Interaction logic for EntityBarcodeScanResultView.xaml
    /// </summary>
    public partial class EntityBarcodeScanResultView : System.Windows.Controls.UserControl {
        public EntityBarcodeScanResultView() {
            this.InitializeComponent();
        }
    }
}
