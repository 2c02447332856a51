/*
 * Turns form print input into a printable document and then does one of three things with it:
 * sends it to the user's chosen printer, converts it to a PDF preview, or renders it to a PDF
 * stream. Each path first builds a FormPrintable through the typed factory. The printer name is
 * read from user preferences on every print.
 */
using System.IO;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Printing;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Platform.Printing.Layout;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Core.Preferences.Services;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class FormPrintService(
        ILogger<FormPrintService> logger,
        IPrintService printService,
        IParameterizedFactory<FormPrintable, FormPrintInput> printableFactory,
        IParameterizedFactory parameterizedFactory,
        IUserPreferencesService preferences)
        : IFormPrintService
    {
        private readonly ILogger<FormPrintService> _logger = logger;
        private readonly IPrintService _printService = printService;
        private readonly IParameterizedFactory<FormPrintable, FormPrintInput> _printableFactory = printableFactory;
        private readonly IParameterizedFactory _parameterizedFactory = parameterizedFactory;
        private readonly IUserPreferencesService _preferences = preferences;

        public Task PrintFormAsync(FormPrintInput input)
        {
            // Only exceptions thrown while building the printable or starting the print are caught
            // and logged, after which a completed task is returned. A failure inside the returned
            // task is not caught here, because that task is returned and not awaited.
            try
            {
                var formPrintable = _printableFactory.Create(input);

                return _printService.PrintHtmlAsync(_preferences.GetUserPreferences().PrinterName, formPrintable);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to print form");
            }
            return Task.CompletedTask;
        }

        public async Task<IWebContent> GeneratePrintPreviewAsync(FormPrintInput input)
        {
            var printable = _printableFactory.Create(input);
            var printableType = printable.PageLayout.Type;
            // Continuous and paginated layouts are shown as an embedded PDF wrapped in simple
            // HTML content; any other layout is returned as the printable itself. This method has
            // no catch, so any failure reaches the caller.
            if (printableType == PageLayoutType.Continuous ||
                printableType == PageLayoutType.Paginated)
            {
                var pdfString = await _printService.HtmlToEmbeddedPdfAsync(printable);
                return _parameterizedFactory.Create<ISimpleHtmlContent, string>(pdfString);
                
            }
            return printable;
        }

        public Task<Stream?> GeneratePdfStreamAsync(FormPrintInput input)
        {
            try
            {
                var formPrintable = _printableFactory.Create(input);

                return _printService.HtmlToPdfStreamAsync(formPrintable);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to generate form print stream");
            }
            // A null stream tells the caller that building the printable or starting the
            // conversion failed and was logged.
            return Task.FromResult<Stream?>(null);
        }
    }
}
