/*
 * The generated drive client: the content link and the thumbnail of a drive item. A failure
 * status throws ApiException with the body.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Drive
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface IDriveClient
    {
        Task<DriveContentLinkResponse> GetDriveFileContentLinkAsync(string id, string agency);

        Task<DriveContentLinkResponse> GetDriveFileContentLinkAsync(string id, string agency, CancellationToken cancellationToken);

        Task<FileResponse> GetDriveFileThumbnailAsync(string id, int? maxDimension);

        Task<FileResponse> GetDriveFileThumbnailAsync(string id, int? maxDimension, CancellationToken cancellationToken);
    }

    /// <summary>
    /// A drive item's file read from the gateway, as the evidence client reads its files.
    /// </summary>
    public class FileResponse : Evidence.FileResponse
    {
        public FileResponse(int statusCode, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, System.IO.Stream stream, System.IDisposable response)
            : base(statusCode, headers, stream, response)
        {
        }
    }

    public partial class DriveClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, IDriveClient
    {
        private readonly HttpClient _httpClient;

        public DriveClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public virtual Task<DriveContentLinkResponse> GetDriveFileContentLinkAsync(string id, string agency) => GetDriveFileContentLinkAsync(id, agency, CancellationToken.None);

        public virtual async Task<DriveContentLinkResponse> GetDriveFileContentLinkAsync(string id, string agency, CancellationToken cancellationToken) =>
            (await SendAsync<DriveContentLinkResponse, object>(_httpClient, CreateRequest("GET", Url("v1/drive/files/" + Escape(id) + "/contentLink", ("agency", agency))), cancellationToken).ConfigureAwait(false)).Result;

        public virtual Task<FileResponse> GetDriveFileThumbnailAsync(string id, int? maxDimension) => GetDriveFileThumbnailAsync(id, maxDimension, CancellationToken.None);

        public virtual async Task<FileResponse> GetDriveFileThumbnailAsync(string id, int? maxDimension, CancellationToken cancellationToken)
        {
            var url = Url("v1/drive/files/" + Escape(id) + "/thumbnail", ("maxDimension", maxDimension));
            var (status, headers, stream, response) = await SendForStreamAsync(_httpClient, CreateRequest("GET", url), cancellationToken).ConfigureAwait(false);
            return new FileResponse(status, headers, stream, response);
        }
    }
}
