/*
 * Code-behind that only calls InitializeComponent, loading markup that declares an empty
 * UserControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Notes
{
    /// <summary>
    /// Interaction logic for NoteEditingGalleryView.xaml
    /// </summary>
    public partial class NoteEditingGalleryView : UserControl
    {
        public NoteEditingGalleryView()
        {
            InitializeComponent();
        }
    }
}
