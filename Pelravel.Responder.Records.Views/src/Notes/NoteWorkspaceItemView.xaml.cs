/*
 * Code-behind for a WPF user control; its constructor only loads the layout declared in XAML.
 */
using Pelravel.Responder.Records.ViewModels.Notes;
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Notes
{
    public partial class NoteWorkspaceItemView : UserControl
    {
        public NoteWorkspaceItemView()
        {
            InitializeComponent();
        }
    }
}
