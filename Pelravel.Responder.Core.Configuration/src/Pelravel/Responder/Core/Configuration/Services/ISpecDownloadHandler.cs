/*
 * Receives a downloaded agency spec and print templates, whose content comes through a writer
 * callback given a stream.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency;

namespace Pelravel.Responder.Core.Configuration.Services;

public interface ISpecDownloadHandler
{
    Task HandleDownloadedAgencySpecAsync(SpecDto specDto);
    Task HandleDownloadedPrintTemplateAsync(Func<Stream, Task> writer, PrintItem printItem);
}
