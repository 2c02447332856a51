/*
 * The constructor loads the paired XAML and the class adds no logic of its own, so issuing a
 * receipt is handled by the markup and the data it binds to, not by this code-behind.
 */
using System.Windows.Controls;
using AppViewsGlobalExtensions = Pelravel.Responder.App.Views.Global.Extensions.CoreWebView2Extensions;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    /// <summary>
    /// Interaction logic for IssueVictimReceiptView.xaml
    /// </summary>
    public partial class IssueVictimReceiptView : UserControl
    {
        public IssueVictimReceiptView()
        {
            InitializeComponent();
        }
    }
}
