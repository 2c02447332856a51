/*
 * Code-behind for the note editing status bar; its constructor only calls InitializeComponent, so
 * the control adds no logic of its own.
 */
using Pelravel.Responder.App.ViewModels.Records.Notes;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Notes
{
    /// <summary>
    /// Interaction logic for NoteEditingStatusBar.xaml
    /// </summary>
    public partial class NoteEditingStatusBar : UserControl
    {
        public NoteEditingStatusBar()
        {
            InitializeComponent();
        }
    }
}
