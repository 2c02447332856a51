/*
 * Handles the stages of downloading a note in the same shape as the form handler, with a note DTO,
 * an optional timestamp and an eTag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;

namespace Pelravel.Responder.App.Services.Internal.Records.Distribution
{
    public interface IDownloadedNoteHandler
    {
        /// <summary>
        /// The pending and error callbacks take only the note id and no cancellation token.
        /// </summary>
        Task OnPendingNoteDownloadAsync(string id);
        Task OnErrorDownloadingAsync(string id);
        Task HandleDownloadedNoteAsync(Note noteDto, DateTimeOffset? dateTimeOffset, string eTag, CancellationToken cancellationToken);
        Task HandleServerAccessDeniedAsync(string id, CancellationToken cancellationToken);
        Task HandleServerDeleteAsync(string id, CancellationToken cancellationToken);
    }
}
