/*
 * Sends a locally saved note to the notes service, either uploading it with its ETag or deleting
 * it when a delete is pending, and reports the outcome as a SendResult. On a precondition failure
 * it fetches the server copy. If that copy was last modified by the same device and user, the send
 * is repeated with the server's ETag; otherwise the note is reported as conflicted. Cancellation
 * and unexpected errors are returned as statuses rather than thrown.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note.Sender;

public class NoteSender : INoteSender
{
    private readonly ILogger<NoteSender> _logger;
    private readonly IFactory<INotesClient> _clientFactory;

    public NoteSender(
        IFactory<INotesClient> clientFactory,
        ILogger<NoteSender> logger)
    {
        _clientFactory = clientFactory;
        _logger = logger;
    }

    /// <summary>
    /// A null note yields Missing. A note in PendingDelete is deleted on the server, and any other
    /// note is uploaded.
    /// </summary>
    public async Task<SendResult> SendAsync(SavedNote saved, CancellationToken cancellationToken)
    {
        if (saved == null)
        {
            return new SendResult(SendResultStatus.Missing);
        }

        return await SendAsync(saved.DeleteStatus == DeleteStatus.PendingDelete, saved.Note, saved.ETag, cancellationToken);

    }

    private async Task<SendResult> SendAsync(bool delete, Core.GatewayClients.Generated.Notes.Note dto, string eTag,
        CancellationToken cancellationToken)
    {
        try
        {
            cancellationToken.ThrowIfCancellationRequested();
            var client = _clientFactory.Create();

            // The device and install ids from the note's last-modified metadata are passed along
            // with a delete.
            var id = dto.Id;

            var deviceId = dto.LastModifiedMetadata.DeviceId;
            var appInstallId = dto.LastModifiedMetadata.AppInstallId;

            var retry = 0;
            while (retry < 2)
            {
                try
                {
                    if (delete)
                    {
                        // NotFound means the note is already gone, and Forbidden with no ETag is
                        // taken as a note the server never had. Both still count as Deleted.
                        try
                        {
                            await client.DeleteNoteAsync(id, deviceId, appInstallId, eTag, cancellationToken);
                        }
                        catch (ApiException apiEx) when (apiEx.StatusCode == HttpStatusCode.NotFound)
                        {
                            _logger.LogWarning("Ignoring NotFound when deleting note");
                        }
                        catch (ApiException apiEx) when (apiEx.StatusCode == HttpStatusCode.Forbidden && eTag == null)
                        {
                            _logger.LogWarning(
                                "Ignoring Forbidden delete of note without ETag, assuming never sent to server");
                        }

                        return new SendResult(SendResultStatus.Deleted);
                    }

                    // A successful upload returns the server's new ETag and expiry, both read from
                    // the response.
                    var response = await client.UploadNoteAsync(eTag, dto, cancellationToken);
                    return new SendResult(SendResultStatus.Sent, response.GetETag(), response.GetExpires());
                }
                catch (ApiException e) when (e.StatusCode == HttpStatusCode.RequestEntityTooLarge)
                {
                    return new SendResult(SendResultStatus.TooLarge);
                }
                catch (ApiException e) when (e.StatusCode == HttpStatusCode.PreconditionFailed)
                {
                    retry = 1;
                }

                // This is reached only after a 412, since every other path in the try returns or
                // throws.
                if (retry != 1)
                {
                    break;
                }

                // We determine if the last modified for the conflicting update is from this client, and if so we
                // retry the update with the latest ETag. Otherwise this is a conflict that caller should handle.
                cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    var response = await client.RetrieveNoteAsync(id, null, cancellationToken);
                    var note = response.Result;
                    if (IsSameSource(dto.LastModifiedMetadata, note.LastModifiedMetadata))
                    {
                        _logger.LogWarning("Conflicted note last modified by us, retry update with latest ETag");
                        // Repeats the whole send with the server's current ETag. A further 412
                        // goes through this same check again.
                        return await SendAsync(delete, dto, response.GetETag(), cancellationToken);
                    }

                    return new SendResult(SendResultStatus.Conflicted);
                }
                catch (ApiException e) when (e.StatusCode == HttpStatusCode.NotFound && delete)
                {
                    // Was deleted, so safe to return considered deleted
                    _logger.LogWarning("Ignoring NotFound retrieving conflicted note when attempting to delete");
                    return new SendResult(SendResultStatus.Deleted);
                }
            }
        }
        catch (OperationCanceledException)
        {
            return new SendResult(SendResultStatus.Cancelled);
        }
        catch (Exception)
        {
            return new SendResult(SendResultStatus.Failed);
        }
      
        throw new ApplicationException("Failed to send note");
    }

    /// <summary>
    /// Compares device id and user with object.Equals, so two nulls match. The app install id is
    /// not compared.
    /// </summary>
    private bool IsSameSource(LastModifiedMetadata source1, LastModifiedMetadata source2)
    {
        return Equals(source1.DeviceId, source2.DeviceId)
               && Equals(source1.User, source2.User);
    }
}
