/*
 * Code-behind for the sync status bar item; the constructor only loads the XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.StatusBarItems
{
    /// <summary>
    /// Interaction logic for GlobalSyncStatusBarItemView.xaml.
    /// </summary>
    public partial class GlobalSyncStatusBarItemView : UserControl
    {
        /// <summary>
        /// Creates a new instance of <see cref="GlobalSyncStatusBarItemView"/>.
        /// </summary>
        public GlobalSyncStatusBarItemView()
        {
            // Builds the elements declared in XAML.
            InitializeComponent();
        }
    }
}
