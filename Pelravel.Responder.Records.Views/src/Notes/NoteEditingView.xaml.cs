/*
 * Code-behind for the note editing view; its content is defined in XAML and the constructor only
 * loads it.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Notes
{
    /// <summary>
    /// Interaction logic for NoteEditingView.xaml.
    /// </summary>
    public partial class NoteEditingView : UserControl
    {
        /// <summary>
        /// Creates a new instance of <see cref="NoteEditingView"/>.
        /// </summary>
        public NoteEditingView()
        {
            InitializeComponent();
        }
    }
}
