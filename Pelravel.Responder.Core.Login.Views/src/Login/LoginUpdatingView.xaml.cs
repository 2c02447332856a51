/*
 * Code-behind for the sign-in update progress view that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
    public partial class LoginUpdatingView
    {
        public LoginUpdatingView()
        {
            InitializeComponent();
        }
    }
}
