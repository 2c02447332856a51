/*
 * Code-behind for a WPF user control, which only loads its XAML markup through InitializeComponent
 * when constructed.
 */
namespace Pelravel.Responder.Search.Views.Search.Entity
{
    /// <summary>
    /// Interaction logic for EntitySearchResultsView.xaml
    /// </summary>
    public partial class EntitySearchResultsView : System.Windows.Controls.UserControl {
        public EntitySearchResultsView() {
            this.InitializeComponent();
        }
    }
}
