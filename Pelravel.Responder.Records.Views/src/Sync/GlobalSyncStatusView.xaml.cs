/*
 * Code-behind for the sync status view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Sync
{
    /// <summary>
    /// Interaction logic for GlobalSyncStatusView.xaml.
    /// </summary>
    public partial class GlobalSyncStatusView : UserControl
    {
        public GlobalSyncStatusView()
        {
            InitializeComponent();
        }
    }
}
