/*
 * Serves a print template to an embedded WebView2 by intercepting every request under a fixed base
 * host and answering it from the IWebContent supplied by Initialize, so nothing is fetched from
 * the network. Initialize must run before RenderAsync. RenderAsync hooks the request and
 * navigation events, navigates to the initial HTML path and waits until navigation completes,
 * TrySetException fails it, Dispose cancels it or ten seconds pass. Requests for the initial page
 * get the template HTML. Other paths are served as resources until the template itself has failed,
 * and Dispose unhooks the events.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing.Content;

public class
    WebContentRenderer : IWebContentRenderer,
                         IDisposable,
                         IParameterized<IWebContent>
{
    private const string BaseUri = "https://host.invalid";
    private const string FavIconPath = "/favicon.ico";
    private const string HtmlContentType = "text/html";
    private const string ContentTypeHeader = "Content-Type";

    private readonly ILogger _logger;
    private readonly TimeSpan _navigationTimeout = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Single-use signal shared by RenderAsync, the navigation handler, TrySetException and
    /// Dispose; whichever Try* call comes first decides how the render ends.
    /// </summary>
    private readonly TaskCompletionSource _navTaskCompletionSource = new();

    private IWebContent _content;

    private CoreWebView2 _coreWebView2;

    /// <summary>
    /// Set only when the initial HTML cannot be produced; after that, resource requests are left
    /// unanswered.
    /// </summary>
    private bool _hasErrors;
    private bool _hasRendered;

    public WebContentRenderer(ILogger<WebContentRenderer> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// For example, an InitialPath of "print/index.html" gives "/print/index.html", which is
    /// compared with each request's local path.
    /// </summary>
    private string InitialHtmlPath => "/" + _content.InitialPath;

    public bool HasErrors => _hasErrors;

    public void Initialize(IWebContent content)
    {
        _content = content;
    }

    public async Task RenderAsync(object coreWebView2)
    {
        // Only the first call navigates; later calls return at once because the completion source
        // cannot be reused.
        if (!_hasRendered
        )
        {
            _hasRendered = true;
            _coreWebView2 = (CoreWebView2)coreWebView2;
            HookListeners(_coreWebView2);

            var source = BaseUri + InitialHtmlPath;
            _coreWebView2.Navigate(source);

            // Throws TimeoutException after ten seconds, or rethrows whatever TrySetException or
            // Dispose put on the task.
            await _navTaskCompletionSource.Task.WaitAsync(_navigationTimeout);
        }
    }

    public void TrySetException(Exception ex)
    {
        _navTaskCompletionSource?.TrySetException(ex);
    }

    private void HookListeners(CoreWebView2 coreWebView2)
    {
        if (coreWebView2 is not null)
        {
            // Restricts interception to document requests under the base host, so only this
            // renderer's own pages reach the handler.
            coreWebView2.AddWebResourceRequestedFilter(BaseUri + "/*",
                                                       CoreWebView2WebResourceContext.All,
                                                       CoreWebView2WebResourceRequestSourceKinds.Document);

            coreWebView2.NavigationCompleted +=
                WebViewOnNavigationCompleted;
            coreWebView2.WebResourceRequested +=
                WebViewOnWebResourceRequested;
        }
    }

    private void UnhookListeners(CoreWebView2 coreWebView2)
    {
        if (coreWebView2 is not null)
        {
            coreWebView2.NavigationCompleted -=
                WebViewOnNavigationCompleted;
            coreWebView2.WebResourceRequested -=
                WebViewOnWebResourceRequested;
        }
    }

    private void WebViewOnNavigationCompleted(object sender,
                                              CoreWebView2NavigationCompletedEventArgs e)
    {
        OnNavigationCompleted();
    }

    private void OnNavigationCompleted()
    {
        _logger.LogInformation("Webview navigated");

        _navTaskCompletionSource?.TrySetResult();
    }

    private void WebViewOnWebResourceRequested(object sender,
                                               CoreWebView2WebResourceRequestedEventArgs e)
    {
        OnWebResourceRequestedAsync(e);
    }

    private async Task OnWebResourceRequestedAsync(CoreWebView2WebResourceRequestedEventArgs e)
    {
        // The deferral is held for the whole method so the response can still be assigned after
        // the awaits below.
        using var deferral = e.GetDeferral();

        var localPath = new Uri(e.Request.Uri).LocalPath;

        if (localPath == InitialHtmlPath)
        {
            await HandleInitialHtmlRequestAsync(e);
        }

        else if (!_hasErrors && localPath != FavIconPath)
        {
            // The favicon request is skipped and given no response.
            await HandleResourceRequestAsync(e, localPath);
        }
    }

    private async Task HandleInitialHtmlRequestAsync(CoreWebView2WebResourceRequestedEventArgs e)
    {
        try
        {
            var stream = await _content.GetInitialHtmlAsync();
            e.Response = CreateResponse(stream,
                                        HtmlContentType);
        }
        catch (Exception ex)
        {
            _hasErrors = true;
            _logger.LogError(ex,
                             "Exception processing print template");
        }
    }

    private async Task HandleResourceRequestAsync(CoreWebView2WebResourceRequestedEventArgs e,
                                                  string                                   uriPath)
    {
        try
        {
            // Drops the leading slash, so "/print/logo.png" is looked up as "print/logo.png".
            var        resourcePath  = uriPath[1..];
            Stream     responseStream = await _content.GetResourceAsync(resourcePath);
            e.Response = CreateResponse(responseStream);
        }
        catch (Exception ex)
        {
            // A failed resource is only logged; the page still renders without it and _hasErrors
            // stays unchanged.
            _logger.LogWarning(ex,
                               "Exception retrieving print resource");
        }
    }

    private CoreWebView2WebResourceResponse CreateResponse(Stream responseStream,
                                                           string contentType = null)
    {
        // Only the HTML page carries a Content-Type header; resources are sent with empty headers.
        var headers = contentType is null
                          ? ""
                          : ContentTypeHeader + ": " + contentType;

        var env = _coreWebView2.Environment;
        // A null stream from the content becomes a 404 response instead of an error.
        return responseStream is null
                   ? env.CreateWebResourceResponse(null,
                                                   404,
                                                   "Not Found",
                                                   "")
                   : env.CreateWebResourceResponse(responseStream,
                                                   200,
                                                   "OK",
                                                   headers);
    }

    [ContractVerification(false)]
    public void Dispose()
    {
        // Cancels a render that is still waiting, then detaches the handlers from the view used by
        // RenderAsync.
        _navTaskCompletionSource?.TrySetCanceled();
        UnhookListeners(_coreWebView2);
    }
}
