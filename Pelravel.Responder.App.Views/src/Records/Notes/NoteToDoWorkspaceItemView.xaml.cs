/*
 * Code-behind for a note's to-do workspace item view; construction just loads the markup, and the
 * class has no further members.
 */
using Pelravel.Responder.App.ViewModels.Records.Notes;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Notes
{
    /// <summary>
    /// Interaction logic for NoteToDoWorkspaceItemView.xaml
    /// </summary>
    public partial class NoteToDoWorkspaceItemView : UserControl
    {
        public NoteToDoWorkspaceItemView()
        {
            InitializeComponent();
        }
    }
}
