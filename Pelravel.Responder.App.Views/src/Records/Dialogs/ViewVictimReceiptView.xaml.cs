/*
 * The constructor loads the paired markup and the class adds no logic, so the receipt shown and
 * any interaction with it depend entirely on the XAML and its bindings.
 */
using System.Windows.Controls;
using AppViewsGlobalExtensions = Pelravel.Responder.App.Views.Global.Extensions.CoreWebView2Extensions;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    /// <summary>
    /// Interaction logic for ViewVictimReceiptView.xaml
    /// </summary>
    public partial class ViewVictimReceiptView : UserControl
    {
        public ViewVictimReceiptView()
        {
            InitializeComponent();
        }
    }
}
