/*
 * Code-behind for the file import dialog; the constructor loads its markup and nothing else runs
 * here.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Media
{
    /// <summary>
    /// Interaction logic for FileImportDialogView.xaml
    /// </summary>
    public partial class FileImportDialogView : UserControl
    {
        public FileImportDialogView()
        {
            InitializeComponent();
        }
    }
}
