/*
 * Hosts a WebView2 control for a PDF print preview in two steps. The constructor asks the control
 * to start its browser core asynchronously and returns before that finishes. When
 * WebView2_OnCoreWebView2InitializationCompleted runs, the now-available CoreWebView2 gets the
 * shared PDF settings from the app's extension helper.
 */
using AppViewsGlobalExtensions = Pelravel.Responder.App.Views.Global.Extensions.CoreWebView2Extensions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    public partial class FormPrintPreviewView : UserControl
    {
        public FormPrintPreviewView()
        {
            InitializeComponent();
            InitialiseWebView();
        }

        private void InitialiseWebView()
        {
            // The returned task is not awaited, so the core may not exist yet when the constructor
            // returns, and CoreWebView2 stays null until initialization completes.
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
            // CoreWebView2 is only non-null after initialization, which is why the settings are
            // applied from the completion handler rather than from the constructor.
            var coreWebView2 = WebView2.CoreWebView2;
            AppViewsGlobalExtensions.ConfigurePdfWebViewSettings(coreWebView2);
        }
    }
}
