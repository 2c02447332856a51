/*
 * Renders an IPrintable, set by Initialize before RenderAsync. The request for the placeholder
 * address is answered with the printable's template, and every other request is answered with the
 * resource named by its last path segment. Once fetching the template fails, _hasErrors is set and
 * later resource requests get no response instead of being fetched.
 */
using Microsoft.Web.WebView2.Core;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing
{
	public class PrintableTemplateRenderer: BaseRenderer, IPrintableTemplateRenderer
	{
		private IPrintable _printable;

		public PrintableTemplateRenderer(ILogger<PrintableTemplateRenderer> logger)
			: base(logger)
		{
		}

		public void Initialize(IPrintable printable)
		{
			_printable = printable;
		}
		
		// https://docs.microsoft.com/en-us/microsoft-edge/webview2/how-to/resource-loading
		// https://docs.microsoft.com/en-us/dotnet/api/microsoft.web.webview2.core.corewebview2.addwebresourcerequestedfilter?view=webview2-dotnet-1.0.1518.46#Microsoft_Web_WebView2_Core_CoreWebView2_AddWebResourceRequestedFilter_System_String_Microsoft_Web_WebView2_Core_CoreWebView2WebResourceContext_
		// https://github.com/MicrosoftEdge/WebView2Samples/blob/main/SampleApps/WebView2WpfPrintStream/MainWindow.xaml.cs
		// https://docs.microsoft.com/en-us/microsoft-edge/webview2/concepts/user-interaction#printing
		protected override async Task HandleResourceRequestedAsync(CoreWebView2WebResourceRequestedEventArgs e)
		{
			// Exact string match, so the trailing slash and the case must agree.
			if (e.Request.Uri == FakeUri)
			{
				await HandleTemplateRequestedAsync(e);
			}
			else if (!_hasErrors)
			{
				await HandleTemplateResourceRequestedAsync(e);
			}
		}

		private async Task HandleTemplateRequestedAsync(CoreWebView2WebResourceRequestedEventArgs e)
		{
			try
			{
				var stream = await _printable.GetTemplateAsync();

				e.Response = CreateResponse(stream, "text/html");
			}
			catch (Exception ex)
			{
				// No response is set and RenderAsync is not failed here; callers learn of this
				// only through HasErrors.
				_hasErrors = true;
				
				_logger.LogError(ex, "Exception processing print template");
			}
		}

		private async Task HandleTemplateResourceRequestedAsync(CoreWebView2WebResourceRequestedEventArgs e)
		{
			try
			{
				var splits = e.Request.Uri.Split('/');
				var resource = splits.LastOrDefault();

				// Favicon requests get no response, and the printable is not asked for them.
				if (!string.Equals(resource, FavIcon, StringComparison.InvariantCultureIgnoreCase))
				{
					var stream = await _printable.GetResourceAsync(resource);

					e.Response = CreateResponse(stream, GetContentType(resource));
				}
			}
			catch (Exception ex)
			{
				// A failed resource is only logged; the request is left without a response and
				// _hasErrors is not set.
				_logger.LogWarning(ex, "Exception retrieving print resource");
			}
		}

		private static string GetContentType(string resource)
		{
			// For "site.CSS?v=2" the name is "site.CSS", the extension is ".css" and the result is
			// "text/css"; a null or dotless name yields "application/octet-stream".
			var name = (resource ?? string.Empty).Split('?', '#')[0];
			var dot = name.LastIndexOf('.');

			switch (dot < 0 ? string.Empty : name.Substring(dot).ToLowerInvariant())
			{
				case ".css": return "text/css";
				case ".js": return "text/javascript";
				case ".html":
				case ".htm": return "text/html";
				case ".png": return "image/png";
				case ".jpg":
				case ".jpeg": return "image/jpeg";
				case ".gif": return "image/gif";
				case ".bmp": return "image/bmp";
				case ".svg": return "image/svg+xml";
				case ".ico": return "image/x-icon";
				case ".woff": return "font/woff";
				case ".woff2": return "font/woff2";
				case ".ttf": return "font/ttf";
				default: return "application/octet-stream";
			}
		}
	}
}
