using System.CodeDom.Compiler;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Notes {
    [GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface INotesClient {
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> UploadNoteAsync(string if_Match, Note body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> UploadNoteAsync(string if_Match, Note body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Note>> RetrieveNoteAsync(string id, string if_None_Match);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Note>> RetrieveNoteAsync(string id, string if_None_Match, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> DeleteNoteAsync(string id, string deviceId, string appInstallId, string if_Match);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> DeleteNoteAsync(string id, string deviceId, string appInstallId, string if_Match, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Note>> UpdateCaseNumbersAsync(string id, CaseNumberOperation body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Note>> UpdateCaseNumbersAsync(string id, CaseNumberOperation body, CancellationToken cancellationToken);
    }
}
