/*
 * The sign-in browser for BrowserType.Internal: a window of the program holding a WebView2 browser,
 * opened on the UI thread at the sign-in address. The identity provider's redirect back to the
 * loopback address is caught before it loads: its query completes the sign-in and the window
 * closes. Closing the window first cancels the sign-in. A logout waits for the same redirect.
 */
using System.Windows;
using Microsoft.Web.WebView2.Wpf;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;

public class InternalOidcBrowser : IOidcBrowser
{
    private readonly IUiDispatchService _uiDispatchService;

    private Uri? _redirectUri;
    private Window? _window;

    public InternalOidcBrowser(IUiDispatchService uiDispatchService)
    {
        _uiDispatchService = uiDispatchService;
    }

    public bool ShouldRedirectLogout => true;

    public Task<Uri> PrepareRedirectAsync()
    {
        _redirectUri = ExternalOidcBrowser.CreateLoopbackRedirectUri();
        return Task.FromResult(_redirectUri);
    }

    public void Open(Uri authenticationUri, IOidcRedirectHandler redirectHandler)
    {
        _ = _uiDispatchService.InvokeAsync(() => ShowWindow(authenticationUri, redirectHandler));
    }

    private void ShowWindow(Uri authenticationUri, IOidcRedirectHandler redirectHandler)
    {
        var completed = false;
        var webView = new WebView2 { Source = authenticationUri };
        var window = _window = new Window
        {
            Content = webView,
            Width = 600,
            Height = 800,
            WindowStartupLocation = WindowStartupLocation.CenterScreen
        };

        webView.NavigationStarting += (_, e) =>
        {
            if (_redirectUri is null || !e.Uri.StartsWith(_redirectUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            e.Cancel = true;
            completed = true;
            redirectHandler.AuthenticationComplete(redirectHandler.CreateResponse(new Uri(e.Uri)));
            window.Dispatcher.InvokeAsync(window.Close);
        };

        window.Closed += (_, _) =>
        {
            _window = null;
            webView.Dispose();
            if (!completed)
            {
                redirectHandler.AuthenticationCancelled();
            }
        };

        window.Show();
    }

    public async ValueTask DisposeAsync()
    {
        await _uiDispatchService.InvokeAsync(() => _window?.Close());
    }
}
