/*
 * Receives downloaded agency specs and print templates. A template arrives as a writer delegate
 * that the handler calls with a stream it supplies itself, so the handler decides where the bytes
 * go.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Agency;

namespace Pelravel.Responder.Core.Configuration.Services
{
    public interface ISpecDownloadHandler
    {
        Task HandleDownloadedAgencySpecAsync(SpecDto specDto);
        Task HandleDownloadedPrintTemplateAsync(Func<Stream, Task> writer, PrintItem printItem);
    }
}
