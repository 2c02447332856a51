/*
 * Code-behind that only calls InitializeComponent to load its markup, and that markup declares an
 * empty UserControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Sync
{
    /// <summary>
    /// Interaction logic for GlobalSyncSignOutView.xaml
    /// </summary>
    public partial class GlobalSyncSignOutView : UserControl
    {
        public GlobalSyncSignOutView()
        {
            InitializeComponent();
        }
    }
}
