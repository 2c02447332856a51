/*
 * Hosts a WebView2 control for PDF evidence and applies the PDF settings once the browser core
 * exists.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;
using Pelravel.Responder.App.Views.Global.Extensions;

namespace Pelravel.Responder.App.Views.Records.Notes
{
    /// <summary>
    /// Interaction logic for EvidenceItemPdfView.xaml
    /// </summary>
    public partial class EvidenceItemPdfView : UserControl
    {
        public EvidenceItemPdfView()
        {
            InitializeComponent();
            InitialiseWebView();
        }

        private void InitialiseWebView()
        {
            // Starts initialisation without awaiting it. CoreWebView2 stays null until the
            // completion event, wired in the markup, runs the settings step.
            WebView2.EnsureCoreWebView2Async();
        }

        private void WebView2_OnCoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
            {
                return;
            }

            InitializeWebViewSettings();
        }

        private void InitializeWebViewSettings()
        {
            WebView2.CoreWebView2.ConfigurePdfWebViewSettings();
        }
    }
}
