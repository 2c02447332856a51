/*
 * Code-behind for the note text editing view; the constructor builds the control from its markup
 * and adds nothing else.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Notes
{
    /// <summary>
    /// Interaction logic for NoteEditingTextView.xaml
    /// </summary>
    public partial class NoteEditingTextView : UserControl
    {
        public NoteEditingTextView()
        {
            InitializeComponent();
        }
    }
}
