/*
 * WPF user control code-behind with no logic of its own: construction only calls
 * InitializeComponent to load the XAML.
 */
namespace Pelravel.Responder.Search.Views.Search.Entity
{
    /// <summary>
    /// Interaction logic for EntitySearchResultRetrievalView.xaml
    /// </summary>
    public partial class EntitySearchResultRetrievalView : System.Windows.Controls.UserControl {
        public EntitySearchResultRetrievalView() {
            this.InitializeComponent();
        }
    }
}
