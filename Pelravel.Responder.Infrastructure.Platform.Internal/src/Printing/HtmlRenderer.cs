/*
 * Serves one HTML string, set through Initialize before RenderAsync, as the response to every
 * intercepted request, whether it is the placeholder page or any resource it asks for.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing
{
	public class HtmlRenderer: BaseRenderer, IHtmlRenderer
	{
		private string _html;

		public HtmlRenderer(ILogger<HtmlRenderer> logger)
			: base(logger)
		{
		}

		public void Initialize(string html)
		{
			_html = html;
		}

		protected override Task HandleResourceRequestedAsync(CoreWebView2WebResourceRequestedEventArgs e)
		{
			// Encoded as UTF-8 and rewound to position 0, so WebView2 reads the whole document
			// from the start.
			var contentBytes = new UTF8Encoding().GetBytes(_html);
			var ms = new MemoryStream(_html.Length);

			ms.Write(contentBytes, 0, contentBytes.Length);
			ms.Seek(0, SeekOrigin.Begin);

			e.Response = CreateResponse(ms, "text/html\r\n");

			return Task.CompletedTask;
		}
	}
}
