/*
 * Code-behind for a note's workspace item view, containing only the constructor that loads its
 * markup-defined content.
 */
using Pelravel.Responder.App.ViewModels.Records.Notes;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Notes
{
    /// <summary>
    /// Interaction logic for NoteWorkspaceItemView.xaml
    /// </summary>
    public partial class NoteWorkspaceItemView : UserControl
    {
        public NoteWorkspaceItemView()
        {
            InitializeComponent();
        }

    }
}
