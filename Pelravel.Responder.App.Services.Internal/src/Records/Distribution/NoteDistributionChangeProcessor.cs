/*
 * Handles note change notices. The key is the notice's "id" property, the download fetches the
 * note through the notes client, and update and delete are passed to the note handler. The whole
 * gateway response is kept as the DTO, so the update step can read expiry and ETag along with the
 * note.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.Distribution.Change;
using Note = Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note;

namespace Pelravel.Responder.App.Services.Internal.Records.Distribution;

public class NoteDistributionChangeProcessor : BaseKeyedDownloadDistributionChangeProcessor<string, SwaggerResponse<Note>>
{
   private readonly IFactory<INotesClient> _clientFactory;
   private readonly IDownloadedNoteHandler _downloadedNoteHandler;
   /// <summary>
   /// Each access creates a new client from the factory.
   /// </summary>
   private INotesClient Client => _clientFactory.Create();

   public NoteDistributionChangeProcessor(ILogger<NoteDistributionChangeProcessor> logger,
      IFactory<INotesClient> clientFactory,
      IDownloadedNoteHandler downloadedNoteHandler) : base(logger, ResourceType.Note, ItemType.Note)
   {
      _clientFactory = clientFactory;
      _downloadedNoteHandler = downloadedNoteHandler;
   }

   protected override string ExtractKey(ChangeDetails changeDetails)
   {
      return changeDetails.GetAdditionalPropertyString("id");
   }

   protected override async Task<SwaggerResponse<Note>> DownloadDtoAsync(string noteId, CancellationToken cancellationToken)
   {
      // Called before the request and without the cancellation token.
      await _downloadedNoteHandler.OnPendingNoteDownloadAsync(noteId);
      try
      {
         return await Client.RetrieveNoteAsync(noteId, null, cancellationToken);
      }
      catch (ApiException e) when (e.StatusCode is HttpStatusCode.NotFound or HttpStatusCode.Gone)
      {
         await _downloadedNoteHandler.HandleServerAccessDeniedAsync(noteId, cancellationToken);
         throw;
      }
      catch (Exception)
      {
         await _downloadedNoteHandler.OnErrorDownloadingAsync(noteId);
         throw;
      }
   }

   protected override Task UpdateModelAsync(string key, SwaggerResponse<Note> response, DateTimeOffset? expiryDate, CancellationToken cancellationToken)
   {
      // Expiry and ETag are read from the response through GetExpires and GetETag, not from the
      // expiryDate parameter.
      return _downloadedNoteHandler.HandleDownloadedNoteAsync(response.Result, response.GetExpires(), response.GetETag(), cancellationToken);
   }

   protected override Task DeleteModelAsync(string noteId, CancellationToken cancellationToken)
   {
      return _downloadedNoteHandler.HandleServerDeleteAsync(noteId, cancellationToken);
   }
}
