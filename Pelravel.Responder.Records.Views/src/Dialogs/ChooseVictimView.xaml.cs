/*
 * Code-behind for a WPF user control whose constructor just loads its XAML-defined layout.
 */
using Pelravel.Responder.Records.ViewModels.Dialogs;
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Dialogs
{
    public partial class ChooseVictimView : UserControl
    {
        public ChooseVictimView()
        {
            InitializeComponent();
        }
    }
}
