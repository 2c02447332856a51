/*
 * Constructs the control by loading its XAML and nothing more, leaving all behaviour to the
 * markup's bindings.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.LinkedRecords
{
    public partial class FixConflictedLinkView : UserControl
    {
        public FixConflictedLinkView()
        {
            InitializeComponent();
        }
    }
}
