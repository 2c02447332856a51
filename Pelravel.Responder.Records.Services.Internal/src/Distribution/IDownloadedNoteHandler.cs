using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Records.Services.Internal.Distribution;

/// <summary>
/// Manager distribution change events on notes
/// </summary>
public interface IDownloadedNoteHandler
{
    /// <summary>
    /// This is called before note dowload, and used to mark the existing stored note as pending download.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task OnPendingNoteDownloadAsync(string id);

    /// <summary>
    /// This is called if the Note download fails, and updates the state of the Note to be re-attemptable.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task OnErrorDownloadingAsync(string id);

    /// <summary>
    /// When we download a new Note from the server, we must process and save it.
    /// </summary>
    /// <param name="noteDto"></param>
    /// <param name="dateTimeOffset"></param>
    /// <param name="eTag"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task HandleDownloadedNoteAsync(Note noteDto, DateTimeOffset? dateTimeOffset, string? eTag, CancellationToken cancellationToken);

    /// <summary>
    /// Handle marking that a Note is deleted.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task HandleServerDeleteAsync(string id, CancellationToken cancellationToken);
}
