/*
 * Turns a FormPrintInput into output in three ways: printing it, building a web preview, or
 * producing a PDF stream. The preview and the stream may come back null.
 */
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Internal.Records.Printing;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using System.IO;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public interface IFormPrintService
    {
        Task PrintFormAsync(FormPrintInput input);
        Task<IWebContent?> GeneratePrintPreviewAsync(FormPrintInput input);
        Task<System.IO.Stream?> GeneratePdfStreamAsync(FormPrintInput input);

    }
}
