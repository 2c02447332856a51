/*
 * Code-behind for the call-for-service to-do view; it only loads its markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Forms
{
    public partial class CallForServiceToDoView: UserControl
    {
        public CallForServiceToDoView()
        {
            InitializeComponent();
        }
    }
}
