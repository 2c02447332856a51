/*
 * Code-behind for the wizard dialog view; its constructor only builds the markup-defined content
 * through InitializeComponent.
 */
namespace Pelravel.Responder.Infrastructure.Views.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WizardDialogView.xaml
    /// </summary>
    public partial class WizardDialogView : UserControl
    {
        public WizardDialogView()
        {
            InitializeComponent();
        }
    }
}
