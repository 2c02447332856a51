/*
 * Code-behind for the note editing view, which does nothing beyond building its markup-defined
 * content in the constructor.
 */
using Microsoft.Web.WebView2.Core;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Notes
{
    /// <summary>
    /// Interaction logic for NoteEditingView.xaml
    /// </summary>
    public partial class NoteEditingView : UserControl
    {
        public NoteEditingView()
        {
            InitializeComponent();
        }
    }
}
