using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Pelravel.Responder.App.Views.Main
{
    /// <summary>
    /// User control representing the window title of the app.
    /// </summary>
    public partial class WindowTitleView : UserControl
    {
        public WindowTitleView()
        {
            InitializeComponent();
        }
    }
}
