/*
 * Loads its XAML when constructed and holds no further logic, so behaviour lives in the markup and
 * bindings.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    public partial class DuplicateFormView : UserControl
    {
        public DuplicateFormView()
        {
            InitializeComponent();
        }
    }
}
