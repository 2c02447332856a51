/*
 * The generated notes client: uploading, reading and deleting a note under its ETag, and changing
 * its case numbers. A failure status throws ApiException with the body; 304 answers a matching
 * If-None-Match.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Notes
{
    public partial class NotesClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, INotesClient
    {
        /// <summary>
        /// The one HttpClient every request in this class is sent through; it is set only here and
        /// never replaced.
        /// </summary>
        private readonly HttpClient _httpClient;

        public NotesClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Overloads without a token pass CancellationToken.None, so calls made through them cannot
        /// be cancelled.
        /// </summary>
        public virtual Task<SwaggerResponse> UploadNoteAsync(string if_Match, Note body) => UploadNoteAsync(if_Match, body, CancellationToken.None);

        /// <summary>
        /// The path id comes from body.Id, so body must not be null. The caller's ETag goes out as
        /// the If-Match header.
        /// </summary>
        public virtual Task<SwaggerResponse> UploadNoteAsync(string if_Match, Note body, CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("PUT", "v1/notes/" + Escape(body.Id), body, ("If-Match", if_Match)), cancellationToken);

        public virtual Task<SwaggerResponse<Note>> RetrieveNoteAsync(string id, string if_None_Match) => RetrieveNoteAsync(id, if_None_Match, CancellationToken.None);

        /// <summary>
        /// This is a GET with no body. The first type argument to SendAsync makes the result carry
        /// a Note; the second is object, as in every call here.
        /// </summary>
        public virtual Task<SwaggerResponse<Note>> RetrieveNoteAsync(string id, string if_None_Match, CancellationToken cancellationToken) =>
            SendAsync<Note, object>(_httpClient, CreateRequest("GET", "v1/notes/" + Escape(id), null, ("If-None-Match", if_None_Match)), cancellationToken);

        public virtual Task<SwaggerResponse> DeleteNoteAsync(string id, string deviceId, string appInstallId, string if_Match) =>
            DeleteNoteAsync(id, deviceId, appInstallId, if_Match, CancellationToken.None);

        /// <summary>
        /// deviceId and appInstallId go as query pairs built by Url, not as headers, next to the
        /// If-Match header.
        /// </summary>
        public virtual Task<SwaggerResponse> DeleteNoteAsync(string id, string deviceId, string appInstallId, string if_Match, CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("DELETE", Url("v1/notes/" + Escape(id), ("deviceId", deviceId), ("appInstallId", appInstallId)), null, ("If-Match", if_Match)), cancellationToken);

        public virtual Task<SwaggerResponse<Note>> UpdateCaseNumbersAsync(string id, CaseNumberOperation body) => UpdateCaseNumbersAsync(id, body, CancellationToken.None);

        /// <summary>
        /// This is a PATCH to the caseNumbers sub-path of the escaped id. It sends no ETag header
        /// and returns the Note.
        /// </summary>
        public virtual Task<SwaggerResponse<Note>> UpdateCaseNumbersAsync(string id, CaseNumberOperation body, CancellationToken cancellationToken) =>
            SendAsync<Note, object>(_httpClient, CreateRequest("PATCH", "v1/notes/" + Escape(id) + "/caseNumbers", body), cancellationToken);
    }
}
