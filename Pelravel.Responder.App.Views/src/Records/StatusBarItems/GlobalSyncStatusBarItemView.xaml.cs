/*
 * Status bar code-behind that only calls InitializeComponent to load its markup, which declares an
 * empty UserControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.StatusBarItems
{
    /// <summary>
    /// Interaction logic for GlobalSyncStatusBarItemView.xaml
    /// </summary>
    public partial class GlobalSyncStatusBarItemView : UserControl
    {
        public GlobalSyncStatusBarItemView()
        {
            InitializeComponent();
        }
    }
}
