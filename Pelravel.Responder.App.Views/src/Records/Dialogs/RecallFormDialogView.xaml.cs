/*
 * Only calls InitializeComponent, so recalling a form is driven by the markup, its bindings and
 * any controls it declares, with no code-behind taking part.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    public partial class RecallFormDialogView : UserControl
    {
        public RecallFormDialogView()
        {
            InitializeComponent();
        }
    }
}
