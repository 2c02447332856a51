/*
 * Lists the installed printer names; the default printer may be null.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Platform.Printing;

public interface IPrinterService
{
    IReadOnlyList<string> GetInstalledPrinters();
    string? GetDefaultPrinter();
}
