/*
 * Code-behind for the magic mode view; the constructor only calls InitializeComponent to build the
 * control from its markup, with no further logic.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Forms
{
    /// <summary>
    /// Interaction logic for MagicModeView.xaml
    /// </summary>
    public partial class MagicModeView : UserControl
    {
        public MagicModeView()
        {
            InitializeComponent();
        }
    }
}
