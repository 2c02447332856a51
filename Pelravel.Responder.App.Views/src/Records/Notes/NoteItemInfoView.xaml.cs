/*
 * Code-behind for a note's info view, which builds its content and closes the shared default
 * flyout panel when the navigate-to-note button is clicked.
 */
using Pelravel.Responder.App.ViewModels.Records.Notes;
using Pelravel.Responder.Infrastructure.Views.Controls;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Notes
{
    public partial class NoteItemInfoView : UserControl
    {
        public NoteItemInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler only closes FlyoutPanel.Default; it reads neither the sender nor the event
        /// data.
        /// </summary>
        void NavigateToNoteBtn_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            FlyoutPanel.Default.Close();
        }
    }
}
