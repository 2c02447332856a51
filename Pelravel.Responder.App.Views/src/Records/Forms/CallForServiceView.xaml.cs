/*
 * Code-behind for the call-for-service view, whose constructor only builds the control from its
 * markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Forms
{
    /// <summary>
    /// Interaction logic for CallForServiceView.xaml
    /// </summary>
    public partial class CallForServiceView : UserControl

    {
        public CallForServiceView()
        {
            InitializeComponent();
        }
    }
}
