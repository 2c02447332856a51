/*
 * Renders one printable in a hidden WebView2 controller and sends it to a named printer, returns
 * it as a PDF stream, or wraps that PDF as base64 in an HTML template. Initialize must run first
 * to build the renderer. Each print method creates a WebView2 environment in a per-job folder,
 * renders, prints and calls Cleanup in its finally block. Cleanup runs at most once per instance:
 * it disposes the renderer, stops and closes the controller, then kills the browser process tree
 * and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System.Reflection;
using System.Diagnostics;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing
{
	public class PrintJob: IParameterized<IPrintable>, IDisposable
	{
		private readonly ILogger<PrintJob> _logger;
		private readonly IParameterizedFactory _parameterizedFactory;
		private IPrintableTemplateRenderer _renderer;
		private CoreWebView2Controller _webViewController;
		/// <summary>
		/// Captured once the controller exists, so Cleanup can kill the browser process tree even
		/// when closing the controller throws.
		/// </summary>
		private int _processId;
		/// <summary>
		/// Each instance gets its own subdirectory named from a new GUID, so jobs never share a
		/// WebView2 user data folder.
		/// </summary>
		private readonly string _userDataFolder;
		/// <summary>
		/// Set at the start of Cleanup, before anything can throw, so a print method's finally and
		/// a later Dispose clean up only once.
		/// </summary>
		private bool _isDisposed;

		// https://docs.microsoft.com/en-us/microsoft-edge/webview2/concepts/distribution#processmodel-method
		private static readonly IntPtr HWND_MESSAGE = IntPtr.Zero + -3;

		public PrintJob(ILogger<PrintJob> logger, IStorageLocationManager storageLocationManager, IParameterizedFactory parameterizedFactory)
		{
			_logger                  = logger;
			_parameterizedFactory    = parameterizedFactory;
			_userDataFolder          = storageLocationManager.CreateTempDataSubDirectory(GenerateCacheSubDirectory());
		}

		public void Initialize(IPrintable printable)
		{
			// The print methods dereference this renderer, so Initialize must run before them.
			_renderer        = _parameterizedFactory.Create<IPrintableTemplateRenderer, IPrintable>(printable);
		}

		public async Task PrintHtmlAsync(string printerName)
		{
			try
			{
				_logger.LogInformation("Printing HTML");

				await InitialiseControllerAsync();

				var printSettings               = _webViewController.CoreWebView2.Environment.CreatePrintSettings();
				printSettings.PrinterName       = printerName;

				_logger.LogInformation("Webview print HTML");

				var status = await _webViewController.CoreWebView2.PrintAsync(printSettings);

				// Renderer errors are checked first, so they raise even when the printer reported
				// Succeeded.
				if (_renderer.HasErrors)
					throw new Exception("Errors detected printing HTML");

				if (status != CoreWebView2PrintStatus.Succeeded)
					throw new Exception($"Failed to print HTML. Status: {status}");

				_logger.LogInformation("Printed HTML");
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Exception printing HTML");
				
				_renderer?.TrySetException(ex);

				throw;
			}
			finally
			{
				// Cleanup disposes the renderer, so each instance serves a single print or PDF
				// call.
				Cleanup();
			}
		}

		public async Task<Stream> HtmlToPdfStreamAsync()
		{
			try
			{
				_logger.LogInformation("Printing HTML to stream");

				await InitialiseControllerAsync();

				var pdfPrintSettings = _webViewController.CoreWebView2.Environment.CreatePrintSettings();

				_logger.LogInformation("Webview print to PDF stream");

				var stream = await _webViewController.CoreWebView2.PrintToPdfStreamAsync(pdfPrintSettings);

				if (_renderer.HasErrors)
				{
					// Disposed here because the exception means the caller never receives the
					// stream.
					await stream.DisposeAsync();
					
					throw new Exception("Errors detected printing to HTML stream");
				}

				_logger.LogInformation("Printed HTML to stream");

				// Cleanup in the finally block leaves this stream open; the caller owns and
				// disposes it.
				return stream;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Exception printing HTML to stream");

				_renderer?.TrySetException(ex);

				throw;
			}
			finally
			{
				Cleanup();
			}
		}

		public async Task<string> HtmlToEmbeddedPdfAsync()
		{
			try
			{
				_logger.LogInformation("Creating embedded PDF");

				// The job has already been cleaned up when this returns, and await using disposes
				// the PDF stream once the HTML is built.
				await using var stream = await HtmlToPdfStreamAsync();
				var pdfBase64   = await Base64EncodeStreamAsync(stream, _logger);
				var html        = await ReadPdfTemplateAsync();

				html = html.Replace("{pdfBase64}", pdfBase64);

				_logger.LogInformation("Created embedded PDF");
				
				return html;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Exception creating embedded PDF");

				throw;
			}
		}

		private async Task InitialiseControllerAsync()
		{
			_logger.LogInformation("Initializing webview controller");

			// The null browser folder uses the installed WebView2 runtime, while the per-job
			// folder keeps this job's profile separate.
			var env      = await CoreWebView2Environment.CreateAsync(null, _userDataFolder, null);
			var options  = env.CreateCoreWebView2ControllerOptions();

			options.IsInPrivateModeEnabled = true;

			// The message-only parent handle gives the controller no visible window.
			var controller = await env.CreateCoreWebView2ControllerAsync(HWND_MESSAGE, options);
			
			_webViewController   = controller;
			_processId           = (int)_webViewController.CoreWebView2.BrowserProcessId;

			_logger.LogInformation("Webview controller initialized");

			await _renderer.RenderAsync(_webViewController.CoreWebView2);
		}

		private void Cleanup()
		{
			if (!_isDisposed)
			{
				try
				{
					_isDisposed = true;

					_logger.LogInformation("Cleaning up");

					_renderer?.Dispose();

					_logger.LogInformation("Renderer disposed");
				
					_webViewController?.CoreWebView2?.Stop();

					_logger.LogInformation("Webview stopped");

					_webViewController?.Close();

					_logger.LogInformation("Closed webview controller");
				}
				catch (Exception ex)
				{
					_logger.LogError(ex, "Exception cleaning up");
				}
				finally
				{
					// Runs even if disposing threw; the process is killed before the folder is
					// deleted, since files the browser still holds open can block deletion.
					TryForceProcessClose();
					TryDeleteUserDataFolder();
				}
			}
		}

		private void TryForceProcessClose()
		{
			try
			{
				using Process p = Process.GetProcessById(_processId);
				// Passing true kills the whole process tree, including the browser's child
				// processes.
				p.Kill(true);

				_logger.LogInformation("Killed webview process");
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, "Exception killing webview process");
			}
		}
		private void TryDeleteUserDataFolder()
		{
			try
			{
				Directory.Delete(_userDataFolder, true);

				_logger.LogInformation("Deleted webview user data folder");
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, "Exception deleting webview user data folder");
			}
		}

		private static string GenerateCacheSubDirectory()
			=> Path.Combine("Printing", $"{nameof(PrintJob)}_{Guid.NewGuid()}");

		private static async Task<string> Base64EncodeStreamAsync(Stream stream, ILogger logger)
		{
			using var memoryStream = new MemoryStream();

			await stream.CopyToAsync(memoryStream);

			var bytes = memoryStream.ToArray();

			logger.LogInformation($"Embedded PDF size: {bytes.Length} bytes");

			return Convert.ToBase64String(bytes);
		}

		private static Task<string> ReadPdfTemplateAsync()
		{
			var assembly      = Assembly.GetAssembly(typeof(PrintJob));
			var templateName  = $"{assembly.GetName().Name}.Resources.EmbeddedPdfTemplate";

			using var stream  = assembly.GetManifestResourceStream(templateName);
			using var reader  = new StreamReader(stream);
			
			return reader.ReadToEndAsync();
		}

		/// <summary>
		/// Does nothing more when a print method has already run Cleanup.
		/// </summary>
		public void Dispose()
		{
			Cleanup();
		}
	}
}
