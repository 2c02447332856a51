/*
 * Code-behind for a WPF user control whose only logic is loading its XAML layout on construction.
 */
using Pelravel.Responder.Records.ViewModels.Media;
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Media
{
    public partial class FileImportDialogView : UserControl
    {
        public FileImportDialogView()
        {
            InitializeComponent();
        }
    }
}
