/*
 * Wraps a notes gateway client so each note operation is logged. The cancellable overloads open a
 * server scope describing the operation, log a start entry, await the wrapped client, and log a
 * success or failure entry before returning the result or rethrowing. Delete and retrieve put the
 * note id into both the scope and the messages. Upload logs the note id from the body, along with
 * the ETag sent and the one read from the response. The token-less overloads only forward with
 * CancellationToken.None.
 */
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging
{
    public partial class LoggingNotesClient : LoggingClientBase, INotesClient
    {
        /// <summary>
        /// The field is typed as the interface, but it is set from a concrete NotesClient in the
        /// constructor.
        /// </summary>
        private readonly INotesClient _child;

        public LoggingNotesClient(NotesClient child, ILogger<LoggingNotesClient> logger) :
            base(LoggingServiceName.Notes, logger)
        {
            _child = child;
        }

        #region NoteDelete
        
        /// <summary>
        /// This overload takes appInstallId before deviceId, the reverse of the cancellable
        /// overload. The forward below passes them by name into the other order, so each caller
        /// must follow the order of the overload it calls.
        /// </summary>
        public Task<SwaggerResponse> DeleteNoteAsync(string id, string appInstallId, string deviceId, string if_Match)
        {
            return DeleteNoteAsync(id, deviceId, appInstallId, if_Match, CancellationToken.None);
        }

        public async Task<SwaggerResponse> DeleteNoteAsync(string id, string deviceId, string appInstallId, string if_Match, CancellationToken cancellationToken)
        {
            // Unlike the location operations, the delete scope carries the note id, so its entries
            // can be matched to the note.
            using (BeginServerScope(s => s.DeleteItemOperation(ItemType.Note, id)))
            {
                _logger.LogStartOperation("Starting note deletion");
                try
                {
                    // if_Match is forwarded to the wrapped client but not logged for deletes.
                    var result = await _child.DeleteNoteAsync(id, deviceId, appInstallId, if_Match, cancellationToken);
                    _logger.LogEndOperationSuccess("Successfully deleted note id {id}", id);
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Failed to delete note id {id}", id);
                    throw;
                }
            }
        }

        #endregion

        #region NoteRetrieve

        public Task<SwaggerResponse<Note>> RetrieveNoteAsync(string id, string if_Match)
        {
            return RetrieveNoteAsync(id, if_Match, CancellationToken.None);
        }

        public async Task<SwaggerResponse<Note>> RetrieveNoteAsync(string id, string if_Match, CancellationToken cancellationToken)
        {
            // Retrieval uses a get-item scope that includes the id; the if_Match value is passed
            // through without being logged.
            using (BeginServerScope(s => s.GetItemOperation(ItemType.Note, id)))
            {
                _logger.LogStartOperation("Starting note retrieval");
                try
                {
                    var result = await _child.RetrieveNoteAsync(id, if_Match, cancellationToken);
                    _logger.LogEndOperationSuccess("Received note response id {id}", id);
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Error retrieving note {id}", id);
                    throw;
                }
            }
        }

        #endregion
        #region Note

        public Task<SwaggerResponse> UploadNoteAsync(string if_Match, Note body)
        {
            return UploadNoteAsync(if_Match, body, CancellationToken.None);
        }

        public async Task<SwaggerResponse> UploadNoteAsync(string if_Match, Note body, CancellationToken cancellationToken)
        {
            // The send scope carries no id, so the note id appears only in the messages, where it
            // is read from the body.
            using (BeginServerScope(s => s.SendItemOperation(ItemType.Note)))
            {
                // body must not be null. body.Id is read here, before the try, so a null body
                // throws without a failure entry being written.
                _logger.LogStartOperation("Submitting note {id} with ETag {eTag}", body.Id, if_Match);
                try
                {
                    var result = await _child.UploadNoteAsync(if_Match, body, cancellationToken);
                    // The ETag in the success entry comes from the response through GetETag, while
                    // the start and failure entries log the if_Match value that was sent. A single
                    // upload can therefore show both values.
                    _logger.LogEndOperationSuccess("Successfully submitted note {id}, new ETag is {eTag}", body.Id, result.GetETag());
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Error submitting note {id} with ETag {eTag}", body.Id, if_Match);
                    // The bare throw keeps the original exception and stack trace for the caller
                    // after the failure is logged.
                    throw;
                }
            }
        }


        #endregion
    }
}
