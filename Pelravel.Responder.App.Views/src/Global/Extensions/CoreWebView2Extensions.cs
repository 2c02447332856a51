/*
 * Applies a fixed settings profile to a WebView2 core used for PDFs. Password autosave,
 * accelerator keys, default context menus, dev tools and host objects are turned off, while
 * script, the status bar and zoom stay on.
 */
using Microsoft.Web.WebView2.Core;

namespace Pelravel.Responder.App.Views.Global.Extensions;

public static class CoreWebView2Extensions
{
    public static void ConfigurePdfWebViewSettings(this CoreWebView2 core)
    {
        core.Settings.IsPasswordAutosaveEnabled = false;
        core.Settings.AreBrowserAcceleratorKeysEnabled = false;
        core.Settings.AreDefaultContextMenusEnabled = false;
        core.Settings.AreDevToolsEnabled = false;
        core.Settings.AreHostObjectsAllowed = false; 
        core.Settings.IsScriptEnabled = true;
        core.Settings.IsStatusBarEnabled = true;
        core.Settings.IsZoomControlEnabled = true;
        core.Settings.IsPinchZoomEnabled = true;
        // Hides the PDF toolbar's save, save-as, print, rotate, full-screen and more-settings
        // buttons; other toolbar items stay visible.
        core.Settings.HiddenPdfToolbarItems = CoreWebView2PdfToolbarItems.Save
                                              | CoreWebView2PdfToolbarItems.Print
                                              | CoreWebView2PdfToolbarItems.SaveAs
                                              | CoreWebView2PdfToolbarItems.Rotate
                                              | CoreWebView2PdfToolbarItems.FullScreen
                                              | CoreWebView2PdfToolbarItems.MoreSettings;
    }
}
