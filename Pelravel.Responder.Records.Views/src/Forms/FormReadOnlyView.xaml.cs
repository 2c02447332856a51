/*
 * Code-behind for a WPF user control whose constructor just loads its XAML-defined layout.
 */
using Pelravel.Responder.Records.ViewModels.Forms;
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Forms
{
    public partial class FormReadOnlyView : UserControl
    {
        public FormReadOnlyView()
        {
            InitializeComponent();
        }
    }
}
