/*
 * Code-behind for the form view; it only loads its markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Forms
{
    public partial class FormView: UserControl
    {
        public FormView()
        {
            InitializeComponent();
        }
    }
}
