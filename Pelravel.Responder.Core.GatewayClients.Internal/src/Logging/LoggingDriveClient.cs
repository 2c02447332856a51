/*
 * Wraps the concrete DriveClient so that fetching a drive item's content link or thumbnail runs
 * inside a server scope keyed by the item id. The start, success and failure entries also name the
 * id. Overloads without a token pass CancellationToken.None to the cancellable overloads. Both
 * calls open the same scope, so only the message text tells their entries apart.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Drive;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public class LoggingDriveClient(
    ILogger<LoggingDriveClient> logger, 
    DriveClient driveClient) : 
    LoggingClientBase(LoggingServiceName.Evidence, logger), IDriveClient
{
    /// <summary>
    /// The field is set only from the constructor. Here the logger comes first in the parameter
    /// list, unlike the other wrappers.
    /// </summary>
    private DriveClient _driveClient = driveClient;

    public Task<DriveContentLinkResponse> GetDriveFileContentLinkAsync(string id, string agency)
    {
        return GetDriveFileContentLinkAsync(id, agency, CancellationToken.None);
    }

    public async Task<DriveContentLinkResponse> GetDriveFileContentLinkAsync(string id, string agency, CancellationToken cancellationToken)
    {
        // agency is passed to the client but is placed in neither the scope nor any entry.
        using (BeginServerScope(s => { s.GetItemOperation(ItemType.Drive, id); }))
        {
            _logger.LogStartOperation("Getting drive item {id}", id);
            try
            {
                var result = await _driveClient.GetDriveFileContentLinkAsync(id, agency, cancellationToken);
                _logger.LogEndOperationSuccess("Successfully got drive item {id}", id);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Failed to get drive item {id}", id);
                throw;
            }
        }
    }

    public Task<FileResponse> GetDriveFileThumbnailAsync(string id, int? maxDimension)
    {
        return GetDriveFileThumbnailAsync(id, maxDimension, CancellationToken.None);
    }

    /// <summary>
    /// maxDimension may be null; it goes to the client unchanged and is not logged.
    /// </summary>
    public async Task<FileResponse> GetDriveFileThumbnailAsync(string id, int? maxDimension, CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => { s.GetItemOperation(ItemType.Drive, id); }))
        {
            _logger.LogStartOperation("Getting drive item thumbnail {id}", id);
            try
            {
                var result = await _driveClient.GetDriveFileThumbnailAsync(id, maxDimension, cancellationToken);
                _logger.LogEndOperationSuccess("Successfully got drive item thumbnail {id}", id);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Failed to get drive item thumbnail {id}", id);
                // A bare throw keeps the original exception and stack trace after the failure
                // entry is written.
                throw;
            }
        }
    }
}
