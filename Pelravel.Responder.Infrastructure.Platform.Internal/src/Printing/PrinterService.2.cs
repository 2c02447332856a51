/*
 * Lists the names of the printers installed on the machine and reports the name a new
 * PrinterSettings takes as the default printer.
 */
using System.Collections.Generic;
using System.Linq;
using Drawing = System.Drawing;
using Pelravel.Responder.Infrastructure.Platform.Printing;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing
{
	public class PrinterService: IPrinterService
	{
		public IReadOnlyList<string> GetInstalledPrinters()
			=> Drawing.Printing.PrinterSettings.InstalledPrinters.OfType<string>().ToList();

		public string GetDefaultPrinter()
			=> new Drawing.Printing.PrinterSettings().PrinterName;
	}
}
