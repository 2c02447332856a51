/*
 * The sign-in browser for BrowserType.External: the user's default browser, opened at the sign-in
 * address. The identity provider sends it back to a listener on a free port of this machine
 * (http://localhost:port/), whose query completes the sign-in; the page then tells the user that
 * the browser can be closed. A logout only opens the end-session address and does not wait.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using Pelravel.Responder.Infrastructure.Util.Browser;

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;

public class ExternalOidcBrowser : IOidcBrowser
{
    private const string CompletePage = "<html><body>Sign-in is complete. You can close this window.</body></html>";

    private HttpListener? _listener;

    public bool ShouldRedirectLogout => false;

    public Task<Uri> PrepareRedirectAsync()
    {
        var redirectUri = CreateLoopbackRedirectUri();

        _listener = new HttpListener();
        _listener.Prefixes.Add(redirectUri.AbsoluteUri);
        _listener.Start();

        return Task.FromResult(redirectUri);
    }

    public void Open(Uri authenticationUri, IOidcRedirectHandler redirectHandler)
    {
        NativeBrowser.OpenBrowser(authenticationUri.AbsoluteUri);

        if (_listener is { } listener)
        {
            _ = WaitForRedirectAsync(listener, redirectHandler);
        }
    }

    private static async Task WaitForRedirectAsync(HttpListener listener, IOidcRedirectHandler redirectHandler)
    {
        try
        {
            var context = await listener.GetContextAsync();

            var page = Encoding.UTF8.GetBytes(CompletePage);
            context.Response.ContentType = "text/html; charset=utf-8";
            await context.Response.OutputStream.WriteAsync(page);
            context.Response.Close();

            redirectHandler.AuthenticationComplete(redirectHandler.CreateResponse(context.Request.Url!));
        }
        catch (Exception) when (!listener.IsListening)
        {
            // The browser was disposed before the identity provider sent the user back.
            redirectHandler.AuthenticationCancelled();
        }
        catch (Exception ex)
        {
            redirectHandler.AuthenticationError(ex);
        }
    }

    public ValueTask DisposeAsync()
    {
        _listener?.Close();
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// A loopback address on a port that is free now, in the form that identity providers accept
    /// for native applications with any port.
    /// </summary>
    internal static Uri CreateLoopbackRedirectUri()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        return new Uri($"http://localhost:{port}/");
    }
}
