/*
 * Code-behind for the sync sign-out view; its content and bindings come from the XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Sync
{
    /// <summary>
    /// Interaction logic for GlobalSyncSignOutView.xaml.
    /// </summary>
    public partial class GlobalSyncSignOutView : UserControl
    {
        public GlobalSyncSignOutView()
        {
            InitializeComponent();
        }
    }
}
