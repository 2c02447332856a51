/*
 * Code-behind for a WPF user control whose only logic is loading its XAML layout on construction.
 */
using Pelravel.Responder.Records.ViewModels.LinkedRecords;
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.LinkedRecords
{
    public partial class FixConflictedLinkView : UserControl
    {
        public FixConflictedLinkView()
        {
            InitializeComponent();
        }
    }
}
