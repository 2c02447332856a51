/*
 * Code-behind for the sign-in transition view that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
    public partial class LoginTransitionView
    {
        public LoginTransitionView()
        {
            InitializeComponent();
        }
    }
}
