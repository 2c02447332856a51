/*
 * Code-behind that does nothing beyond calling InitializeComponent, loading markup that declares
 * an empty UserControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Sync
{
    /// <summary>
    /// Interaction logic for GlobalSyncStatusView.xaml
    /// </summary>
    public partial class GlobalSyncStatusView : UserControl
    {
        public GlobalSyncStatusView()
        {
            InitializeComponent();
        }
    }
}
