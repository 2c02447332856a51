/*
 * Printing contract that turns an IPrintable into printer output, a PDF stream or an embedded PDF
 * string. It exposes an IsPrinting flag whose changes raise IsPrintingChanged.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.Printing;

public interface IPrintService
{
    event EventHandler<bool> IsPrintingChanged;

    Task PrintHtmlAsync(string printerName, IPrintable printable);

    Task<Stream> HtmlToPdfStreamAsync(IPrintable printable);

    Task<string> HtmlToEmbeddedPdfAsync(IPrintable printable);

    bool IsPrinting 
    { 
        get; 
    }
}
