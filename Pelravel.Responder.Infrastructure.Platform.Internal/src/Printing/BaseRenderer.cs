/*
 * Renders a page inside a WebView2 by navigating to a fixed placeholder address and intercepting
 * every resource request, so that subclasses supply the content from memory instead of the
 * network. RenderAsync hooks the handlers, starts navigation and waits up to ten seconds for
 * NavigationCompleted, so a subclass must already hold its content when it is called. Subclasses
 * record failures in _hasErrors, which HasErrors exposes. Dispose cancels any pending wait and
 * detaches the handlers.
 */
using ZXing;
using ZXing.Windows.Compatibility;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Web.WebView2.Core;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing
{
	public abstract class BaseRenderer: IBaseRenderer, IDisposable
	{
		/// <summary>
		/// Never fetched over the network; subclasses compare request URIs with it to tell the main
		/// document from its resources.
		/// </summary>
		protected const string FakeUri = "https://notauri.com/";
		protected const int NavigationTimeoutSeconds = 10;
		protected const string FavIcon = "favicon.ico";

		protected readonly ILogger _logger;
		protected readonly TaskCompletionSource _navTaskCompletionSource;
		protected bool _hasErrors;
		protected CoreWebView2 _coreWebView2;

		private bool _hasRendered;

		protected BaseRenderer(ILogger<BaseRenderer> logger)
		{
			_logger = logger;
			_navTaskCompletionSource = new TaskCompletionSource();
		}

		public bool HasErrors
			=> _hasErrors;

		public async Task RenderAsync(object coreWebView2)
		{
			// Only the first call renders; later calls return at once without waiting.
			if (!_hasRendered)
			{
				_hasRendered   = true;
				_coreWebView2  = (CoreWebView2)coreWebView2;

				HookListeners(_coreWebView2);

				// The timeout is set up before Navigate starts; if ten seconds pass without
				// completion, awaiting it throws TimeoutException.
				var task = _navTaskCompletionSource.Task
												   .WaitAsync(TimeSpan.FromSeconds(NavigationTimeoutSeconds));

				_coreWebView2.Navigate(FakeUri);

				await task;
			}
		}

		public void TrySetException(Exception ex)
		{
			_navTaskCompletionSource?.TrySetException(ex);
		}

		private void HookListeners(CoreWebView2 coreWebView2)
		{
			if (coreWebView2 != null)
			{
				// The "*" filter with context All sends every request, the main document included,
				// to WebResourceRequested.
				coreWebView2.AddWebResourceRequestedFilter("*", CoreWebView2WebResourceContext.All);

				coreWebView2.NavigationCompleted += WebViewOnNavigationCompleted;
				coreWebView2.WebResourceRequested += WebViewOnWebResourceRequested;
			}
		}

		private void UnhookListeners(CoreWebView2 coreWebView2)
		{
			if (coreWebView2 != null)
			{
				coreWebView2.NavigationCompleted -= WebViewOnNavigationCompleted;
				coreWebView2.WebResourceRequested -= WebViewOnWebResourceRequested;
			}
		}

		private void WebViewOnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
		{
			OnNavigationCompleted();
		}

		protected virtual void OnNavigationCompleted()
		{
			_logger.LogInformation("Webview navigated");

			// Completes whether or not the navigation succeeded; if TrySetException or a cancel
			// arrived first, that outcome is kept instead.
			_navTaskCompletionSource?.TrySetResult();
		}

		private async void WebViewOnWebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
		{
			await HandleResourceRequestedAsync(e);
		}

		protected abstract Task HandleResourceRequestedAsync(CoreWebView2WebResourceRequestedEventArgs e);

		protected CoreWebView2WebResourceResponse CreateResponse(Stream responseStream, string contentType)
		{
			return _coreWebView2.Environment.CreateWebResourceResponse(responseStream, 200, "OK", $"Content-Type: {contentType}");
		}

		/// <summary>
		/// A RenderAsync still awaiting then ends as cancelled; the CoreWebView2 is only detached
		/// here, not disposed.
		/// </summary>
		public virtual void Dispose()
		{
			_navTaskCompletionSource?.TrySetCanceled();

			UnhookListeners(_coreWebView2);
		}
	}
}
