/*
 * Code-behind for the note editor's evidence status bar; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Notes
{
    /// <summary>
    /// Represents the note editor evidence status bar area.
    /// </summary>
    public partial class NoteEditingStatusBar : UserControl
    {
        public NoteEditingStatusBar()
        {
            InitializeComponent();
        }
    }
}
