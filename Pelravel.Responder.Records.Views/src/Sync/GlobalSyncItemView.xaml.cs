/*
 * Code-behind for a sync item view; all its content comes from the XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Sync
{
    /// <summary>
    /// Interaction logic for GlobalSyncItemView.xaml.
    /// </summary>
    public partial class GlobalSyncItemView : UserControl
    {
        public GlobalSyncItemView()
        {
            InitializeComponent();
        }
    }
}
