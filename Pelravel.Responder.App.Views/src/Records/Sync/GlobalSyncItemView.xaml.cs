/*
 * Code-behind that only calls InitializeComponent to load its markup, which declares an empty
 * UserControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Sync
{
    /// <summary>
    /// Interaction logic for GlobalSyncItemView.xaml
    /// </summary>
    public partial class GlobalSyncItemView : UserControl
    {
        public GlobalSyncItemView()
        {
            InitializeComponent();
        }
    }
}
