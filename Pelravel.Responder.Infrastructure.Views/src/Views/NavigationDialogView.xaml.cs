/*
 * Code-behind for the navigation dialog view; its constructor only builds the markup-defined
 * content through InitializeComponent.
 */
namespace Pelravel.Responder.Infrastructure.Views.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NavigationDialogView.xaml
    /// </summary>
    public partial class NavigationDialogView : UserControl
    {
        public NavigationDialogView()
        {
            InitializeComponent();
        }
    }
}
