/*
 * Previews a PDF evidence item as embedded HTML. Initialize asks for the original file to be
 * downloaded. Each OnShown starts an unawaited task that gets the PDF stream and converts it to
 * embedded HTML through the print service. It then wraps the HTML in a web content renderer made
 * by the factory. IsLoading brackets the work and HasError records a failure, so the view can
 * choose between a loading state, an error and the renderer.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Presentation.File;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class EvidenceItemPdfFileViewModel : EvidenceItemFileViewModel
{
    private readonly IParameterizedFactory _parameterizedFactory;
    private readonly IPdfProvider _pdfProvider;
    private readonly IPrintService _printService;
    
    private IWebContentRenderer _htmlRenderer;
    private bool _isLoading;
    private bool _hasError;
    
    public EvidenceItemPdfFileViewModel(ILogger<EvidenceItemPdfFileViewModel> logger, IUiContext uiContext, IParameterizedFactory parameterizedFactory,
        IPdfProvider pdfProvider, IPrintService printService, ILightDarkModeViewModel lightDarkMode)
        : base(logger, uiContext)
    {
        _parameterizedFactory = parameterizedFactory;
        _pdfProvider = pdfProvider;
        _printService = printService;
        LightDarkMode = lightDarkMode;
    }
    
    public IWebContentRenderer HtmlRenderer
    {
        get => _htmlRenderer;
        private set => SetProperty(ref _htmlRenderer, value);
    }

    public bool IsLoading
    {
        get => _isLoading;
        private set => SetProperty(ref _isLoading, value);
    }
    
    public bool HasError
    {
        get => _hasError;
        private set => SetProperty(ref _hasError, value);
    }

    public ILightDarkModeViewModel LightDarkMode { get; }
    
    public override void Initialize(IEvidenceItem evidenceItem, IEvidenceItemInfo itemInfo)
    {
        base.Initialize(evidenceItem, itemInfo);

        // The original representation is requested as soon as the view model is set up, at normal
        // priority, before the preview is ever shown.
        EvidenceItem.RequestRepresentation(EvidenceRepresentation.Full, DownloadPriority.UserRequested);
    }

    public override void OnShown()
    {
        base.OnShown();

        // This call is not awaited; every exception is caught inside the method. Each OnShown runs
        // the method again and replaces HtmlRenderer.
        CreateEmbeddedPdfAsync();
    }

    private async Task CreateEmbeddedPdfAsync()
    {
        try
        {
            IsLoading = true;
            HasError = false;
            _logger.LogInformation("Generating PDF preview");
            
            // With await using, the stream is disposed when the try block exits, whether it
            // succeeds or throws.
            await using var pdfStream = await _pdfProvider.GetPdfStream(EvidenceItem);

            var embeddedHtml = await _printService.PdfStreamToEmbeddedHtmlAsync(pdfStream);
            
            _logger.LogInformation("PDF preview generated successfully");

            // Let the HTML content renderer dispose of this
            var htmlContent = _parameterizedFactory.Create<ISimpleHtmlContent, string>(embeddedHtml);
            
            // Setting HtmlRenderer raises a change notification, so a bound view picks up the
            // finished preview.
            HtmlRenderer = _parameterizedFactory.Create<IWebContentRenderer, IWebContent>(htmlContent);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error generating PDF preview");
            HasError = true;
        }
        finally
        {
            // The finally block clears IsLoading whether generation succeeded or threw.
            IsLoading = false;
        }
    }
}
