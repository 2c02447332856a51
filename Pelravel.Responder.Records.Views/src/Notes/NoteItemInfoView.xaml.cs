/*
 * Code-behind for the note item info view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Notes
{
    /// <summary>
    /// Interaction logic for NoteItemInfoView.xaml.
    /// </summary>
    public partial class NoteItemInfoView : UserControl
    {
        public NoteItemInfoView()
        {
            InitializeComponent();
        }
    }
}
