/*
 * Code-behind for the view that resumes an expired session; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
    public partial class LoginResumeExpiredSessionView
    {
        public LoginResumeExpiredSessionView()
        {
            InitializeComponent();
        }
    }
}
