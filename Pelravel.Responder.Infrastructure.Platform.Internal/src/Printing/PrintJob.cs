/*
 * Renders one printable item in an off-screen WebView2 browser and either sends it to a printer,
 * returns it as a PDF stream, or wraps that PDF as Base64 inside an HTML template. Initialize must
 * run first to create the renderer and keep the page layout. Each public print method then creates
 * the browser, renders into it, builds print settings and prints, and always runs Cleanup in its
 * finally block. Paginated layouts print at their fixed size. Measured continuous layouts get a
 * height from a script measurement, checked by a second-page probe, with a page count of small
 * test pages as the fallback.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Platform.Printing.Layout;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing;

/// <summary>
/// Manages the state of a page being printed
/// </summary>
/// <param name="logger"></param>
/// <param name="offScreenBrowserFactory"></param>
/// <param name="webContentRendererFactory"></param>
public class PrintJob(ILogger<PrintJob> logger, 
	IFactory<OffScreenBrowser> offScreenBrowserFactory,
	IParameterizedFactory<IWebContentRenderer, IWebContent> webContentRendererFactory) : IParameterized<IPrintable>, IDisposable
{
	// 25.4mm in an inch
	private const double MmPerInch = 25.4;
	// Default DPI used in the WebView2 browser element
	private const double BrowserDpi = 96.0;
	// A tenth of an inch is added after content to avoid extraneous page
	private const double MeasuredSizeAdditionalInches = 0.1;
	/// <summary>
	/// The browser is shrunk to this height while measuring, because
	/// document.documentElement.scrollHeight is never less than the viewport; a small viewport
	/// makes it report the content height.
	/// </summary>
	private const int BrowserMeasureHeightPx = 100;
	/// <summary>
	/// Height of the test pages used by the page-count fallback; the result is a multiple of this,
	/// so it can overshoot the content by up to one such page.
	/// </summary>
	private const double SmallPageHeightInches = 2;
	/// <summary>
	/// Page height used for a measured continuous layout when no measured height is supplied, which
	/// is also what remains if measurement throws before finding one.
	/// </summary>
	private const double DefaultContinuousPageHeightInches = 20;

	/// <summary>
	/// The browser fields are set by InitializeOffScreenBrowserAsync and the renderer and layout by
	/// Initialize, so both must run before any print settings are built.
	/// </summary>
	private OffScreenBrowser _offScreenBrowser = null!;
	private IWebContentRenderer _renderer = null!;
	private IPageLayout _pageLayout = null!;

	private CoreWebView2 _webView2 = null!;
	private bool _isDisposed;

	/// <summary>
	/// Initializes the state for printing the content.
	/// </summary>
	/// <param name="printable"></param>
	public void Initialize(IPrintable printable)
	{
		// The renderer is chosen from the printable's content; it later loads that content into
		// the browser and reports HasErrors.
		_renderer = webContentRendererFactory.Create(printable.Content);

		_pageLayout = printable.PageLayout;
	}

	private async Task InitializeOffScreenBrowserAsync()
	{
		_offScreenBrowser = offScreenBrowserFactory.Create();
		// Rendering needs the WebView2 core and so must come after browser initialization; every
		// later measurement and print works on the content loaded here.
		_webView2 = await _offScreenBrowser.InitializeAsync();
		await _renderer.RenderAsync(_webView2);
	}

	/// <summary>
	/// Prints the rendered content.
	/// </summary>
	/// <returns></returns>
	/// <exception cref="Exception"></exception>
	public async Task PrintHtmlAsync(string printerName)
	{
		try
		{
			logger.LogInformation("Printing HTML");
			await InitializeOffScreenBrowserAsync();

			// Settings are built only after rendering, because measured continuous layouts run a
			// script and test prints against the loaded content.
			var printSettings = await CreatePrintSettingsAsync();
			printSettings.PrinterName = printerName;

			logger.LogInformation("Webview print HTML");
			var status = await _webView2.PrintAsync(printSettings);
			// Renderer errors are checked before the print status, so they raise an exception even
			// when the printer reported success.
			if (_renderer.HasErrors)
			{
				throw new Exception("Errors detected printing HTML");
			}

			if (status != CoreWebView2PrintStatus.Succeeded)
			{
				throw new Exception($"Failed to print HTML. Status: {status}");
			}
			logger.LogInformation("Printed HTML");
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Exception printing HTML");
			_renderer?.TrySetException(ex);
			throw;
		}
		finally
		{
			// Cleanup runs on success and on failure, so the browser never outlives this call.
			Cleanup();
		}
	}

	/// <summary>
	/// Creates a stream of a PDF of the rendered content
	/// </summary>
	/// <returns></returns>
	/// <exception cref="Exception"></exception>
    public async Task<Stream> HtmlToPdfStreamAsync()
    {
        try
        {
            logger.LogInformation("Printing HTML to stream");
            
			await InitializeOffScreenBrowserAsync();
            var printSettings = await CreatePrintSettingsAsync();

            logger.LogInformation("Webview print to PDF stream");
            var stream = await _webView2.PrintToPdfStreamAsync(printSettings);
            if (_renderer.HasErrors)
            {
	            // The stream is disposed here because the exception means the caller never
	            // receives it.
	            await stream.DisposeAsync();
                throw new Exception("Errors detected printing to HTML stream");
            }
            logger.LogInformation("Printed HTML to stream");
            // Cleanup in the finally block disposes the renderer and browser but not this stream,
            // which the caller then owns.
            return stream;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Exception printing HTML to stream");
            _renderer?.TrySetException(ex);
            throw;
        }
        finally
        {
	        Cleanup();
        }
    }

	/// <summary>
	/// Creates the print settings of the webview.  If a page size and height are not specified
	/// a measurement is taken of the rendering page to determine the height, as the webview
	/// by default will result in multiple pages printed even for continuous sizes.
	/// </summary>
	/// <returns></returns>
	private async Task<CoreWebView2PrintSettings> CreatePrintSettingsAsync()
	{
		return _pageLayout is IContinuousPageLayout { LayoutType: PageLayoutType.Continuous } continuousLayout
			? await CreateMeasuredContinuousLayoutPrintSettingsAsync(continuousLayout)
			: CreatePrintSettings();
	}

	/// <summary>
	/// Creates a print settings that measures the continuous page layout height
	/// </summary>
	/// <param name="layout"></param>
	/// <returns></returns>
	private async Task<CoreWebView2PrintSettings> CreateMeasuredContinuousLayoutPrintSettingsAsync(IContinuousPageLayout layout)
	{
		// Starts from the default settings so there is something to return if the first
		// measurement throws.
		CoreWebView2PrintSettings printSettings = CreatePrintSettings();
		try
		{
			// The value is in inches, as returned by MeasureContentHeightInchesAsync; null means
			// the script or its parsing failed, which skips to the page-count fallback.
			var contentHeightInches = await MeasureContentHeightInchesAsync(layout);
			if (contentHeightInches.HasValue)
			{
				// For example, a 960px scroll height is 10in, giving a 10.1in page.
				var pageHeightInches =
					contentHeightInches + MeasuredSizeAdditionalInches;

				printSettings = CreatePrintSettings(pageHeightInches);
				
				// Check if print succeeded (code 0) when requesting the second page,
				// which is possible considering the height determined above does not
				// account for margin differences introduced by the printer
				if (await IsSinglePageAsync(printSettings))
				{
					logger.LogInformation("Content fits on a single page,"
						+ " using measured height");
					return printSettings;
				}
			}

			// Reached when no height was measured or the measured height still spills onto a
			// second page; this costs a full PDF render and parse.
			var measuredHeightInches = await MeasureContentHeightUsingSmallPagesAsync(layout);

			return CreatePrintSettings(measuredHeightInches);
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Error measuring continuous page height");
			// Returns whichever settings were assigned last: the default from the top of the
			// method, or the measured-height settings if that step had completed.
			return printSettings;
		}
	}

	/// <summary>
	/// Identifies content height (without margins fitting on pages of a fixed size).  The document is still printed,
	/// but determining the page count, in the way this is performed below, is essentially "free".
	/// </summary>
	/// <param name="layout"></param>
	/// <returns></returns>
	private async Task<double> MeasureContentHeightUsingSmallPagesAsync(IContinuousPageLayout layout)
	{
		var printSettings = CreatePrintSettings(SmallPageHeightInches);
		// Avoid doubling the margins when computing the resulting page count
		printSettings.MarginTop = 0;
		printSettings.MarginBottom = 0;

		// Content always fills whole test pages, so the height rounds up. For example, 5.3in of
		// content spans 3 pages, giving 6in, and top and bottom margins of 10mm each add about
		// 0.79in, for 6.79in.
		var pageCount = await CountPagesAsync(printSettings);
		
		// Page count using small pages
		var measuredHeightInches = pageCount * SmallPageHeightInches
			// Margins
			+ MmToInches(layout.Margins.Top) + MmToInches(layout.Margins.Bottom);

		logger.LogInformation("Content fits on {pageCount} small {smallPageSize}in pages (without margins)."
			+ "  Resulting page size {resultPageSize}in", pageCount, SmallPageHeightInches, measuredHeightInches);

		return measuredHeightInches;
	}

	/// <summary>
	/// Tests printing the specified number of pages to determine if the result is a single page.
	/// </summary>
	/// <param name="printSettings"></param>
	/// <returns></returns>
	private async Task<bool> IsSinglePageAsync(CoreWebView2PrintSettings printSettings)
	{
		// The settings object is changed for the probe and reset afterwards, because the caller
		// returns this same object for the real print.
		printSettings.PageRanges = "2";
		var printResult = await IsPrintToPdfSuccessfulAsync(printSettings);
		// Reset back to all pages
		printSettings.PageRanges = string.Empty;
		
		// Printing only page 2 fails when there is no second page, so a failed probe is read as
		// single-page; any other print failure is read the same way.
		return !printResult;
	}

	/// <summary>
	/// Determines if print to PDF to the specified print settings succeeds
	/// </summary>
	/// <param name="printSettings"></param>
	/// <returns></returns>
	private async Task<bool> IsPrintToPdfSuccessfulAsync(CoreWebView2PrintSettings printSettings)
	{
		try
		{
			// The stream is disposed at once; only whether the call throws matters.
			await using var stream = await _webView2.PrintToPdfStreamAsync(printSettings);
			return true;
		}
		catch(Exception ex)
		{
			logger.LogDebug(ex, "(Expected) exception printing to PDF to determine if print succeeds");
			return false;
		}
	}

	/// <summary>
	/// Determines the page count of the rendered content (expensive)
	/// </summary>
	/// <param name="printSettings"></param>
	/// <returns></returns>
	private async Task<int> CountPagesAsync(CoreWebView2PrintSettings printSettings)
	{
		await using var stream = await _webView2.PrintToPdfStreamAsync(printSettings);

		// PdfDocument.LoadFromStreamAsync needs a random-access stream, so the PDF is copied into
		// an in-memory one first.
		using var ms = new InMemoryRandomAccessStream();
		
		var writeStream = ms.AsStreamForWrite();
		await stream.CopyToAsync(writeStream);
		await writeStream.FlushAsync();
		ms.Seek(0);

		var document = await global::Windows.Data.Pdf.PdfDocument.LoadFromStreamAsync(ms);

		var pageCount = (int)document.PageCount;
		logger.LogInformation("Calculated page count: {pageCount}", pageCount);
		return pageCount;
	}

	/// <summary>
	/// Measures the content by rendering a print preview, determining the scroll height (in inches), and clipping
	/// pixels which are not visible.
	/// </summary>
	/// <returns></returns>
	private async Task<double?> MeasureContentHeightInchesAsync(IContinuousPageLayout layout)
	{
		// width based on the width of the page layout
		var pageWidth = MmToPx(layout.Width);

		// The width follows the layout so text wraps as it will on the page: 80mm is 3.15in, or
		// 302.36px, which the cast truncates to 302.
		_offScreenBrowser.SetDimensions((int)pageWidth, BrowserMeasureHeightPx);

		// https://stackoverflow.com/a/1147768, https://stackoverflow.com/a/62454967
		var script = "document.documentElement.scrollHeight";
		var result = await _webView2.ExecuteScriptWithResultAsync(script);
		if (result.Succeeded)
		{
			var json = result.ResultAsJson;
			// ResultAsJson for a number is its JSON text, such as 1234, which parses directly; any
			// other result, such as null, fails to parse.
			if (double.TryParse(json, out var pageHeightInPixels))
			{
				// At 96px per inch, 1234px is about 12.85in.
				var pageHeightInches = PxToInches(pageHeightInPixels);
				logger.LogInformation("Measured scroll height: {pixels}px, {inches}in", pageHeightInPixels,
					pageHeightInches);

				return pageHeightInches;
			}

			logger.LogError("Failed to parse content height from script result: {result}", json);
			return null;
		}

		logger.LogError("Failed execute script to measure content height. Error message: {errorMessage}",
			result.Exception.Message);
		return null;
	}

	/// <summary>
	/// Creates the print settings for the print page.  If a height is provided for continuous sized content
	/// (e.g. not specifically for a layout that is already set to paginated on A4 paper size 8.27 x 11.7 inch,
	/// a print preview is rendered, which measures the height of the content (also some unavoidable processing),
	/// which is used to both identify the height of the content and set the page size accordingly to avoid any
	/// overflow into a second page.
	/// </summary>
	/// <param name="continuousHeightInches"></param>
	/// <returns></returns>
	private CoreWebView2PrintSettings CreatePrintSettings(double? continuousHeightInches = null)
	{
		// A fresh settings object is made on each call, so the page-range probe on one never
		// carries over into another.
		var printSettings = _webView2.Environment.CreatePrintSettings();

		var margins = _pageLayout.Margins;
		// Layout margins are in millimetres and WebView2 takes inches, so 12.7mm becomes 0.5in;
		// margins are applied for every layout type, including the default media size.
		printSettings.MarginTop = MmToInches(margins.Top);
		printSettings.MarginBottom = MmToInches(margins.Bottom);
		printSettings.MarginLeft = MmToInches(margins.Left);
		printSettings.MarginRight = MmToInches(margins.Right);

		switch (_pageLayout)
		{
			// A layout gets a custom size only when both its interface and its LayoutType match;
			// any other combination falls through to the default media size.
			case IPaginatedPageLayout
			{
				LayoutType: PageLayoutType.Paginated
			} pageSizedLayout:
				printSettings.MediaSize = CoreWebView2PrintMediaSize.Custom;
				printSettings.PageWidth = MmToInches(pageSizedLayout.Width);
				printSettings.PageHeight = MmToInches(pageSizedLayout.Height);
				break;
			case IContinuousPageLayout
			{
				LayoutType: PageLayoutType.Continuous
			} continuousLayout:
				printSettings.MediaSize = CoreWebView2PrintMediaSize.Custom;
				printSettings.PageWidth = MmToInches(continuousLayout.Width);
				printSettings.PageHeight = continuousHeightInches ?? DefaultContinuousPageHeightInches;
				break;
			default:
				printSettings.MediaSize = CoreWebView2PrintMediaSize.Default;
				break;
		}

		return printSettings;
	}

    /// <summary>
    /// Creates a PDF which is embedded and encoded within an HTML page.
    /// </summary>
    /// <returns></returns>
    public async Task<string> HtmlToEmbeddedPdfAsync()
    {
		try
		{
			logger.LogInformation("Creating embedded PDF");

			// HtmlToPdfStreamAsync has already cleaned up the browser when it returns, so the rest
			// of the work uses only the PDF stream.
			await using var pdfStream = await HtmlToPdfStreamAsync();
			var html = await PdfStreamToEmbeddedHtmlAsync(pdfStream, logger);

			logger.LogInformation("Created embedded PDF");
			return html;
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Exception creating embedded PDF");
			throw;
		}
	}

    /// <summary>
    /// Converts a PDF stream to an embedded HTML page
    /// </summary>
    /// <param name="pdfStream">A PDF stream</param>
    /// <param name="logger">A logger</param>
    /// <returns>An HTML string of the PDF embedded</returns>
	public static async Task<string> PdfStreamToEmbeddedHtmlAsync(Stream pdfStream, ILogger logger)
	{
		// The whole PDF is held in memory, and Base64 grows it by a third: a 300,000-byte PDF
		// becomes 400,000 characters.
		var pdfBase64 = await Base64EncodeStreamAsync(pdfStream, logger);
		// Every {pdfBase64} placeholder in the template is replaced with the encoded PDF.
		return (await ReadPdfTemplateAsync())
			.Replace("{pdfBase64}", pdfBase64);
    }

    /// <summary>
	/// Cleans up any printing resources
	/// </summary>
	private void Cleanup()
	{
		// The flag makes cleanup run once per instance, so the call in each print method and a
		// later Dispose from the service do not dispose the renderer or browser twice.
		if (!_isDisposed)
		{
			_isDisposed = true;
			logger.LogInformation("Cleaning up print job");
			// The renderer is disposed before the browser it rendered into.
			_renderer?.Dispose();
			logger.LogInformation("Renderer disposed");
			_offScreenBrowser?.Dispose();
			logger.LogInformation("Offscreen browser disposed");
		}
    }

    private static async Task<string> Base64EncodeStreamAsync(Stream stream, ILogger logger)
    {
	    using var memoryStream = new MemoryStream();

	    // Copying reads from the stream's current position to its end.
	    await stream.CopyToAsync(memoryStream);
	    var bytes = memoryStream.ToArray();

	    logger.LogInformation($"Embedded PDF size: {bytes.Length} bytes");

	    return Convert.ToBase64String(bytes);
    }

    private static async Task<string> ReadPdfTemplateAsync()
    {
	    const string pdfTemplateName = "EmbeddedPdfTemplate";
	    var executingAssembly = Assembly.GetAssembly(typeof(PrintJob))!;
	    var assemblyName = executingAssembly.GetName().Name;

	    // The resource name is the assembly name followed by .Resources.EmbeddedPdfTemplate, so
	    // the template must be embedded under exactly that name for the stream to exist.
	    var resourceName = $"{assemblyName}.Resources.{pdfTemplateName}";

	    await using var stream = executingAssembly.GetManifestResourceStream(resourceName)!;
	    using var reader = new StreamReader(stream);
	    return await reader.ReadToEndAsync();
    }

    /// <summary>
    /// The conversions use the browser's 96px per inch, so 25.4mm is 1in, which is 96px.
    /// </summary>
    private static double MmToInches(double mm) => mm / MmPerInch;
	private static double PxToInches(double px) => px / BrowserDpi;
	private static double InchesToPx(double inches) => inches * BrowserDpi;
	private static double MmToPx(double mm) => InchesToPx(MmToInches(mm));

	public void Dispose() { Cleanup(); }
}
