/*
 * Code-behind for a WPF user control; construction only builds the visual tree from its XAML.
 */
using Pelravel.Responder.Records.ViewModels.Notes;
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Notes
{
    public partial class NoteToDoWorkspaceItemView : UserControl
    {
        public NoteToDoWorkspaceItemView()
        {
            InitializeComponent();
        }
    }
}
