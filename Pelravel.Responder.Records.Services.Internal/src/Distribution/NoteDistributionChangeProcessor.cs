/*
 * Reacts to distribution changes for a single note, keyed only by the "id" additional property.
 * The download marks the note pending, fetches it through a newly created notes client and keeps
 * the whole response. This lets the update pass the note to the handler together with the expiry
 * and ETag read from that response. A failed fetch marks the note re-attemptable and rethrows, and
 * server deletes go straight to the handler.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Threading;
using System.Threading.Tasks;
using Note = Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note;

namespace Pelravel.Responder.Records.Services.Internal.Distribution;

/// <summary>
/// The processor for handling distribution changes to individual note additions
/// </summary>
public class NoteDistributionChangeProcessor : BaseKeyedDownloadDistributionChangeProcessor<string, SwaggerResponse<Note>>
{
    private readonly IFactory<INotesClient> _clientFactory;
    private readonly IDownloadedNoteHandler _downloadedNoteHandler;

    /// <summary>
    /// Each access asks the factory for a new client.
    /// </summary>
    private INotesClient Client => _clientFactory.Create();

    /// <summary>
    /// Initializes a new instance of the <see cref="NoteDistributionChangeProcessor"/> class.
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="clientFactory"></param>
    public NoteDistributionChangeProcessor(ILogger<NoteDistributionChangeProcessor> logger, IFactory<INotesClient> clientFactory, IDownloadedNoteHandler downloadedNoteHandler)
        : base(logger, ResourceType.note, ItemType.Note)
    {
        _clientFactory = clientFactory;
        _downloadedNoteHandler = downloadedNoteHandler;
    }

    /// <inherit-doc />
    protected override string ExtractKey(ChangeDetails changeDetails)
        => changeDetails.GetAdditionalPropertyString("id");

    /// <inherit-doc />
    protected override async Task<SwaggerResponse<Note>> DownloadDtoAsync(string noteId, CancellationToken cancellationToken)
    {
        // Called outside the try, so if marking the note pending fails, the error mark is skipped.
        await _downloadedNoteHandler.OnPendingNoteDownloadAsync(noteId);
        try
        {
            // Returns the full response rather than its Result, keeping the expiry and ETag that
            // UpdateModelAsync reads through GetExpires and GetETag.
            return await Client.RetrieveNoteAsync(noteId, null, cancellationToken);
        }
        catch (Exception)
        {
            // Any failure, cancellation included, marks the note re-attemptable before the
            // original exception is rethrown to the caller.
            await _downloadedNoteHandler.OnErrorDownloadingAsync(noteId);
            throw;
        }
    }

    /// <inherit-doc />
    protected override Task UpdateModelAsync(string key, SwaggerResponse<Note> response, DateTimeOffset? expiryDate, CancellationToken cancellationToken)
        => _downloadedNoteHandler.HandleDownloadedNoteAsync(response.Result, response.GetExpires(), response.GetETag(), cancellationToken);

    /// <inherit-doc />
    protected override Task DeleteModelAsync(string noteId, CancellationToken cancellationToken)
        => _downloadedNoteHandler.HandleServerDeleteAsync(noteId, cancellationToken);
}
