/*
 * Builds the control from its XAML and adds nothing more, so form submission is handled by the
 * markup and the data bound to it, not by this class.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    public partial class SubmissionFormDialogView : UserControl
    {
        public SubmissionFormDialogView()
        {
            InitializeComponent();
        }
    }
}
