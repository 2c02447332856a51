/*
 * Code-behind for the dialog that sets a note's description; the constructor builds the markup
 * content and the class adds no other logic.
 */
using Pelravel.Responder.Infrastructure.Views.Controls;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Notes
{
    /// <summary>
    /// Interaction logic for NoteSetDescriptionDialogView.xaml
    /// </summary>
    public partial class NoteSetDescriptionDialogView : UserControl
    {
        public NoteSetDescriptionDialogView()
        {
            InitializeComponent();
        }
    }
}
