/*
 * Lists the installed printer names and reads the default printer, which is the name a fresh
 * PrinterSettings reports.
 */
using Pelravel.Responder.Infrastructure.Platform.Printing;
using System.Drawing.Printing;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing;

public class PrinterService : IPrinterService
{
    public IReadOnlyList<string> GetInstalledPrinters() => [.. PrinterSettings.InstalledPrinters.OfType<string>()];

    public string GetDefaultPrinter() => new PrinterSettings().PrinterName;
}
