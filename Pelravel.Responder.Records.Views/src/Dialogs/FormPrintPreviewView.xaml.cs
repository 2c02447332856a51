/*
 * Hosts a WebView2 control for a print preview. Once its core has initialized successfully, it
 * restricts the browser: password autosave, accelerator keys, the default context menu, dev tools
 * and host objects are turned off. Script, the status bar and zoom stay enabled. The built-in PDF
 * toolbar hides save, print, save-as, rotate, full-screen and more-settings.
 */
using Microsoft.Web.WebView2.Core;
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Dialogs
{
    public partial class FormPrintPreviewView : UserControl
    {
        public FormPrintPreviewView()
        {
            InitializeComponent();
            InitialiseWebView();
        }

        /// <summary>
        /// Starts initialization without awaiting it. Settings are applied from the completion
        /// handler because CoreWebView2 is null until initialization finishes.
        /// </summary>
        private void InitialiseWebView()
        {
            WebView2.EnsureCoreWebView2Async();
        }

        private void WebView2_OnCoreWebView2InitializationCompleted(object sender,
            CoreWebView2InitializationCompletedEventArgs e)
        {
            // On failure the settings are skipped and CoreWebView2 is never touched.
            if (!e.IsSuccess)
            {
                return;
            }

            InitializeWebViewSettings();
        }

        private void InitializeWebViewSettings()
        {
            CoreWebView2 webView = WebView2.CoreWebView2;

            webView.Settings.IsPasswordAutosaveEnabled = false;
            webView.Settings.AreBrowserAcceleratorKeysEnabled = false;
            webView.Settings.AreDefaultContextMenusEnabled = false;
            webView.Settings.AreDevToolsEnabled = false;
            webView.Settings.AreHostObjectsAllowed = false;
            webView.Settings.IsScriptEnabled = true;
            webView.Settings.IsStatusBarEnabled = true;
            webView.Settings.IsZoomControlEnabled = true;
            webView.Settings.IsPinchZoomEnabled = true;
            webView.Settings.HiddenPdfToolbarItems = CoreWebView2PdfToolbarItems.Save
                                                      | CoreWebView2PdfToolbarItems.Print
                                                      | CoreWebView2PdfToolbarItems.SaveAs
                                                      | CoreWebView2PdfToolbarItems.Rotate
                                                      | CoreWebView2PdfToolbarItems.FullScreen
                                                      | CoreWebView2PdfToolbarItems.MoreSettings;
        }
    }
}
