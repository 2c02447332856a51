/*
 * Prints an IPrintable's web content to a named printer or converts it to PDF, as a stream or as
 * embedded HTML. It also turns an existing PDF stream into embedded HTML. Events report changes to
 * the printing state and any errors that occur.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.Printing;

public interface IPrintService
{
    event EventHandler<bool>? IsPrintingChanged;
    event EventHandler<Exception>? PrintErrorOccurred;

    bool IsPrinting { get; }

    Task PrintHtmlAsync(string printerName, IPrintable printable);
    Task<Stream> HtmlToPdfStreamAsync(IPrintable printable);
    Task<string> HtmlToEmbeddedPdfAsync(IPrintable printable);
    Task<string> PdfStreamToEmbeddedHtmlAsync(Stream pdfStream);
}
