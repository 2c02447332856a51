/*
 * Turns printable content into PDF streams, embedded PDF strings or printer output, creating a
 * PrintJob from the factory for each request after moving onto the UI thread. The PDF methods
 * dispose their job once the awaited result is returned. Printer output runs one job at a time.
 * IsPrinting and CurrentPrintJob, both read and written under _lock, gate new print requests and
 * let SessionEnding dispose a running job. Print failures are logged and rethrown to the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Uwp.Notifications;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Platform.System;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing
{
	public class WindowsPrintService: IPrintService, ISessionAware
	{
		public const string PrintingFolderName = "Printing";

		public event EventHandler<bool> IsPrintingChanged;

		private readonly ILogger<WindowsPrintService> _logger;
		private readonly IParameterizedFactory<PrintJob, IPrintable> _factory;
		private readonly IUiDispatchService _uiDispatchService;
		private readonly IPrinterService _printerService;
		private readonly object _lock = new object();
		private bool _isPrinting;
		private PrintJob _currentPrintJob;

		public WindowsPrintService(ILogger<WindowsPrintService> logger,
								   IParameterizedFactory<PrintJob, IPrintable> factory,
								   IUiDispatchService uiDispatchService,
								   IPrinterService printerService)
		{
			_logger                 = logger;
			_factory                = factory;
			_uiDispatchService      = uiDispatchService;
			_printerService         = printerService;
		}

		public bool IsPrinting
		{
			get
			{
				lock (_lock)
				{
					return _isPrinting;
				}
			}
			private set
			{
				// The event is raised outside the lock and only on a real change, so setting true
				// twice raises it once.
				var changed = false;

				lock (_lock)
				{
					if (_isPrinting != value)
					{
						_logger.LogInformation("IsPrinting changed, value={Value}", value);

						_isPrinting   = value;
						changed       = true;
					}
				}

				if (changed)
					IsPrintingChanged?.Invoke(this, value);
			}
		}

		private PrintJob CurrentPrintJob
		{
			get
			{
				lock (_lock)
				{
					return _currentPrintJob;
				}
			}
			set
			{
				lock (_lock)
				{
					_currentPrintJob = value;
				}
			}
		}

		public async Task<Stream> HtmlToPdfStreamAsync(IPrintable printable)
		{
			await _uiDispatchService.SwitchToUiAsync();

			using var job = _factory.Create(printable);

			return await job.HtmlToPdfStreamAsync();
		}

		public async Task<string> HtmlToEmbeddedPdfAsync(IPrintable printable)
		{
			await _uiDispatchService.SwitchToUiAsync();

			using var job = _factory.Create(printable);

			return await job.HtmlToEmbeddedPdfAsync();
		}

		// https://stackoverflow.com/questions/718744/print-html-in-silent-mode-directly-without-print-dialog
		public async Task PrintHtmlAsync(string printerName, IPrintable printable)
		{
			await _uiDispatchService.SwitchToUiAsync();

			// A request made while another print is running returns at once, without printing or
			// raising an error.
			if (IsPrinting)
				return;

			IsPrinting           = true;
			var job              = _factory.Create(printable);
			CurrentPrintJob      = job;

			// A null name falls back to the default printer, then the first installed one; with
			// neither, null is passed to the job.
			if (printerName == null)
			{
				printerName = _printerService.GetDefaultPrinter()
							?? _printerService.GetInstalledPrinters().FirstOrDefault();
			}

			try
			{
				await job.PrintHtmlAsync(printerName);
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Caught exception printing");
				throw;
			}
			finally
			{
				// If SessionEnding already cleared this job and a later print made its own job
				// current, only this job is disposed, leaving the newer job's state intact.
				if (ReferenceEquals(CurrentPrintJob, job))
					DisposeCurrentPrintJob();
				else
					job.Dispose();
			}
		}

		private void DisposeCurrentPrintJob()
		{
			CurrentPrintJob?.Dispose();

			// IsPrinting is cleared even when no job is current, so this is the reset path after
			// every print and at session end.
			IsPrinting = false;
		}

		public void SessionEnding()
		{
			DisposeCurrentPrintJob();
		}
	}
}
