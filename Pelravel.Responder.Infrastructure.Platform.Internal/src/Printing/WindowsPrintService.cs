/*
 * Serves each print request with a fresh PrintJob, created after switching to the UI thread, where
 * WebView2 objects must be used. PDF and embedded-PDF requests run independently and rethrow their
 * failures. Printer output is limited to one job at a time: the job is tracked in CurrentPrintJob
 * and IsPrinting, reported through the two events, and disposed when the session ends.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing;

public class WindowsPrintService : IPrintService, ISessionAware
{
    /// <summary>
    /// The folder prefix used to house webview resources in server mode
    /// </summary>
    public const string PrintingFolderName = "Printing";

    private readonly ILogger<WindowsPrintService> _logger;
    private readonly IParameterizedFactory<PrintJob, IPrintable> _factory;
    private readonly IUiDispatchService _uiDispatchService;
    private readonly IPrinterService _printerService;
    private bool _isPrinting;

    public event EventHandler<bool>? IsPrintingChanged;
    public event EventHandler<Exception>? PrintErrorOccurred;

    /// <summary>
    /// One lock guards both _isPrinting and _currentPrintJob, so each single read or write of
    /// either is atomic.
    /// </summary>
    private readonly object _lock = new();

    public WindowsPrintService(ILogger<WindowsPrintService> logger,
        IParameterizedFactory<PrintJob, IPrintable> factory,
        IUiDispatchService uiDispatchService,
        IPrinterService printerService)
    {
	    _logger = logger;
	    _factory = factory;
	    _uiDispatchService = uiDispatchService;
	    _printerService = printerService;
    }

    #region PrintJob sync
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
            // The event is raised after the lock is released and only on a real change, so setting
            // true twice raises it once.
            var raiseEvent = false;

            lock (_lock)
            {
                if (_isPrinting != value)
                {
                    _logger.LogInformation("IsPrinting changed, value={Value}", value);
                    _isPrinting = value;
                    raiseEvent = true;
                }
            }

            if (raiseEvent)
            {
                IsPrintingChanged?.Invoke(this, value);
            }
        }
    }

    private PrintJob? _currentPrintJob;
    private PrintJob? CurrentPrintJob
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
	    // The job, and the WebView2 browser it creates, are built only after the switch to the UI
	    // thread.
	    await _uiDispatchService.SwitchToUiAsync();
		
	    var job = _factory.Create(printable);

        try
        {
            return await job.HtmlToPdfStreamAsync();
        }
        finally
        {
            // The job ignores a repeated cleanup, so disposing here after the job's own cleanup
            // does nothing further.
            job.Dispose();
        }
    }

    public async Task<string> HtmlToEmbeddedPdfAsync(IPrintable printable)
    {
	    await _uiDispatchService.SwitchToUiAsync();

        var job = _factory.Create(printable);

        try
        {
            return await job.HtmlToEmbeddedPdfAsync();
        }
        finally
        {
            job.Dispose();
        }
    }

    public async Task<string> PdfStreamToEmbeddedHtmlAsync(Stream pdfStream)
    {
	    // Should be able to do this on a service thread
	    return await PrintJob.PdfStreamToEmbeddedHtmlAsync(pdfStream, _logger);
    }

    public async Task PrintHtmlAsync(string? printerName, IPrintable printable)
    {
	    await _uiDispatchService.SwitchToUiAsync();

        // A request made while another print is running returns at once, without printing or
        // raising an error.
        if (IsPrinting)
        {
            return;
        }

        IsPrinting = true;
        var job = _factory.Create(printable);
        CurrentPrintJob = job;
        // An explicit printer name wins; otherwise the default printer is used, then the first
        // installed one.
        printerName ??= _printerService.GetDefaultPrinter() ?? _printerService.GetInstalledPrinters().FirstOrDefault();

        try
        {
            await job.PrintHtmlAsync(printerName!);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Caught exception printing");

            // Print failures are not rethrown; callers learn of them only through
            // PrintErrorOccurred.
            PrintErrorOccurred?.Invoke(this, ex);
        }
        finally
        {
            // A later print may have replaced this job after a session end; only the job still
            // current resets the shared state.
            if (ReferenceEquals(CurrentPrintJob, job))
            {
                DisposeCurrentPrintJob();
            }
            else
            {
                job.Dispose();
            }
        }
    }

    /// <summary>
    /// Disposes the current print job, if in progress
    /// </summary>
    private void DisposeCurrentPrintJob()
    {
        CurrentPrintJob?.Dispose();
        // IsPrinting is cleared even when no job exists, so this is the reset path after every
        // print.
        IsPrinting = false;
    }
    #endregion

    /// <summary>
    /// Ending the session disposes a running job's browser and clears IsPrinting; the print
    /// method's own finally then repeats the dispose, which the job ignores.
    /// </summary>
    public void SessionEnding() => DisposeCurrentPrintJob();
}
