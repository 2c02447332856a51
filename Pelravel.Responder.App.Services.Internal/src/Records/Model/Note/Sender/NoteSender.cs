/*
 * Pushes a saved note to the notes gateway as an upload or a delete and reports the outcome as a
 * SendResult status instead of throwing. Missing notes, deletes the server no longer needs,
 * oversize notes, ETag conflicts, cancellation and other errors each get their own status. When
 * the server rejects a stale ETag, the server copy is fetched. The send is retried with the fresh
 * ETag only if that copy was last changed by the same device and user.
 */
using System.Net;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;
using GatewayNote = Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note.Sender;

public class NoteSender : INoteSender
{
    private readonly ILogger<NoteSender> _logger;
    private readonly IFactory<INotesClient> _clientFactory;
    
    public NoteSender(IFactory<INotesClient> clientFactory, ILogger<NoteSender> logger)
    {
        _clientFactory = clientFactory;
        _logger = logger;
    }

    public async Task<SendResult> SendAsync(SavedNote? saved, CancellationToken cancellationToken)
    {
        if (saved == null)
        {
            return new SendResult(SendResultStatus.Missing);
        }
        
        // A note marked for deletion is sent as a delete; any other delete status uploads it.
        return await SendAsync(saved.DeleteStatus == Pelravel.Responder.App.Services.Records.Model.DeleteStatus.MarkedForDeletion, saved.Note, saved.ETag, cancellationToken);
    }

    private async Task<SendResult> SendAsync(bool delete, GatewayNote dto, string? eTag, CancellationToken cancellationToken)
    {
        try
        {
            // Cancellation thrown anywhere inside, including here, is caught below and reported as
            // Cancelled rather than Failed.
            cancellationToken.ThrowIfCancellationRequested();

            var notesClient = _clientFactory.Create();

            var serverId = dto.Id;
            var deviceId = dto.LastModifiedMetadata.DeviceId;
            var appInstallId = dto.LastModifiedMetadata.AppInstallId;
            
            try
            {
                if (delete)
                {
                    try
                    {
                        await notesClient.DeleteNoteAsync(serverId, deviceId, appInstallId, eTag, cancellationToken);
                    }
                    catch (ApiException ex) when (ex.StatusCode is HttpStatusCode.NotFound or HttpStatusCode.Gone)
                    {
                        // NotFound or Gone means the note is already absent, so the delete counts
                        // as done.
                        _logger.LogWarning("Ignoring NotFound when deleting note");
                    }
                    catch (ApiException ex) when (ex.StatusCode is HttpStatusCode.Forbidden && eTag == null)
                    {
                        // Without an ETag the note is taken as never uploaded, so Forbidden is
                        // also reported as Deleted; other delete errors fall through to the outer
                        // handlers.
                        _logger.LogWarning("Ignoring Forbidden delete of note without ETag, assuming never sent to server");
                    }
                    
                    return new SendResult(SendResultStatus.Deleted);
                }
                else
                {
                    var response = await notesClient.UploadNoteAsync(eTag, dto, cancellationToken);

                    return new SendResult(SendResultStatus.Sent, response.GetETag(), response.GetExpires());
                }
            }
            catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.RequestEntityTooLarge)
            {
                return new SendResult(SendResultStatus.TooLarge);
            }
            catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.PreconditionFailed)
            {
                // A 412 means the supplied ETag no longer matches the server copy, so that copy is
                // fetched to see who changed it last.
                cancellationToken.ThrowIfCancellationRequested();

                SwaggerResponse<Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note> remote;
                try
                {
                    remote = await notesClient.RetrieveNoteAsync(serverId, null, cancellationToken);
                    }
                catch (ApiException recoveryEx) when (recoveryEx.StatusCode is HttpStatusCode.NotFound or HttpStatusCode.Gone)
                {
                    _logger.LogWarning("Failed to retrieve updated note when attempting to recover from out of date etag. May have lost permission to note.");
                    // If the note can no longer be read, it is reported as deleted.
                    return new SendResult(SendResultStatus.Deleted);
                }
                
                var remoteSource = remote.Result.LastModifiedMetadata;

                // Only DeviceId and User are compared, using object Equals, so a change from
                // another install on the same device by the same user still counts as ours.
                if (IsSameSource(dto.LastModifiedMetadata, remoteSource))
                {
                    _logger.LogWarning("Conflicted note last modified by us, retry update with latest ETag");
                    // The retry is a full nested send, so its own failures and conflicts are
                    // handled and reported by that call.
                    return await SendAsync(delete, dto, remote.GetETag(), cancellationToken);
                }
                
                return new SendResult(SendResultStatus.Conflicted);
            }
        }
        catch (OperationCanceledException)
        {
            return new SendResult(SendResultStatus.Cancelled);
        }
        catch (Exception ex)
        {
            // Any other exception, including an unexpected status from the server, is logged and
            // reported as Failed.
            _logger.LogError(ex, "Note send failed, {delete}", delete);
            return new SendResult(SendResultStatus.Failed);
        }
    }

    private bool IsSameSource(LastModifiedMetadata source1, LastModifiedMetadata source2)
    {
        return Equals(source1.DeviceId, source2.DeviceId) && 
               Equals(source1.User, source2.User);
    }
}
