/*
 * Constructs the control by loading its markup and adds no logic, so the message and its options
 * come from bindings in the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    public partial class OptionalOnlineMessageView : UserControl
    {
        public OptionalOnlineMessageView()
        {
            InitializeComponent();
        }
    }
}
