/*
 * Code-behind for a WPF user control whose only logic is loading its XAML layout on construction.
 */
using Pelravel.Responder.Records.ViewModels.Forms;
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Forms
{
    public partial class CallForServiceToDoView : UserControl
    {
        public CallForServiceToDoView()
        {
            InitializeComponent();
        }
    }
}
