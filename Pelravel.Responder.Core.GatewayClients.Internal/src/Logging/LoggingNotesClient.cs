/*
 * Wraps the generated notes client so that each delete, retrieve and upload call is logged inside
 * a server scope tagged with the note id. Each method with no token delegates to its token-taking
 * overload. That overload opens the scope, logs the start, awaits the wrapped client and logs
 * success or failure with the id. The SwaggerResponse from the wrapped client is returned as is,
 * and any exception is rethrown.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public partial class LoggingNotesClient : LoggingClientBase, INotesClient
{
    private readonly INotesClient _child;

    /// <summary>
    /// As in the login wrapper, the concrete NotesClient is injected so that the interface can
    /// resolve to this wrapper.
    /// </summary>
    public LoggingNotesClient(NotesClient child, ILogger<LoggingNotesClient> logger) : base(LoggingServiceName.Notes,
        logger) =>
        _child = child;

    /// <summary>
    /// The two overloads take deviceId and appInstallId in opposite positions. This call reorders
    /// the arguments so that each value still reaches the parameter of the same name.
    /// </summary>
    public Task<SwaggerResponse> DeleteNoteAsync(string id, string appInstallId, string deviceId, string if_Match) =>
        DeleteNoteAsync(id, deviceId, appInstallId, if_Match, CancellationToken.None);

    public async Task<SwaggerResponse> DeleteNoteAsync(string id, string deviceId, string appInstallId, string if_Match,
        CancellationToken cancellationToken)
    {
        using var scope = BeginServerScope(s => s.DeleteItemOperation(ItemType.Note, id));
        _logger.LogStartOperation("Starting note deletion");
        try
        {
            var response = await _child.DeleteNoteAsync(id, deviceId, appInstallId, if_Match, cancellationToken);
            // {id} is a structured-logging placeholder filled from id, not an interpolated string.
            _logger.LogEndOperationSuccess("Successfully deleted note id {id}", id);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to delete note id {id}", id);
            throw;
        }
    }

    public Task<SwaggerResponse<Note>> RetrieveNoteAsync(string id, string if_Match) =>
        RetrieveNoteAsync(id, if_Match, CancellationToken.None);

    public async Task<SwaggerResponse<Note>> RetrieveNoteAsync(string id, string if_Match,
        CancellationToken cancellationToken)
    {
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.Note, id));
        _logger.LogStartOperation("Starting note retrieval");
        try
        {
            var response = await _child.RetrieveNoteAsync(id, if_Match, cancellationToken);
            _logger.LogEndOperationSuccess("Received note response id {id}", id);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error retrieving note {id}", id);
            throw;
        }
    }

    public Task<SwaggerResponse> UploadNoteAsync(string if_Match, Note body) =>
        UploadNoteAsync(if_Match, body, CancellationToken.None);

    public async Task<SwaggerResponse> UploadNoteAsync(string if_Match, Note body, CancellationToken cancellationToken)
    {
        // body.Id is read before the try block, so a null body throws here, with no start or
        // failure entry.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.Note, body.Id!));
        _logger.LogStartOperation("Submitting note {id} with ETag {eTag}", body.Id!, if_Match);
        try
        {
            var response = await _child.UploadNoteAsync(if_Match, body, cancellationToken);
            // The ETag comes from the upload response, so the log shows the value sent in the
            // start entry next to the new one returned by the server.
            _logger.LogEndOperationSuccess("Successfully submitted note {id}, new ETag is {eTag}", body.Id!, response.GetETag());
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error submitting note {id} with ETag {eTag}", body.Id!, if_Match);
            throw;
        }
    }
}
