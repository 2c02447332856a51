/*
 * Code-behind for the sort view, whose constructor only loads the XAML-defined layout via
 * InitializeComponent.
 */
namespace Pelravel.Responder.Infrastructure.Views.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SortView.xaml
    /// </summary>
    public partial class SortView : UserControl
    {
        public SortView()
        {
            InitializeComponent();
        }
    }
}
