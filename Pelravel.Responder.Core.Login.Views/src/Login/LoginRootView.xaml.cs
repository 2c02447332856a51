/*
 * Code-behind for the root sign-in view that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
    public partial class LoginRootView
    {
        public LoginRootView()
        {
            InitializeComponent();
        }
    }
}
