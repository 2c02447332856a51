/*
 * Code-behind for the display call-for-service view; its constructor only loads markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Forms
{
    public partial class DisplayCallForServiceView : UserControl
    {
        public DisplayCallForServiceView()
        {
            InitializeComponent();
        }
    }
}
