/*
 * Code-behind for the read-only form view; the constructor only builds the control from its markup
 * and adds no other logic.
 */
using Pelravel.Responder.Infrastructure.Views.Controls;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Forms
{
    public partial class FormReadOnlyView: UserControl
    {
        public FormReadOnlyView()
        {
            InitializeComponent();
        }
    }
}
