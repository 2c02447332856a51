/*
 * Code-behind for the form to-do view; it only loads its markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Forms
{
    public partial class FormToDoView : UserControl
    {
        public FormToDoView()
        {
            InitializeComponent();
        }
    }
}
