/*
 * The generated agency client: sets the agency that the signed-in user's token is for. A refusal
 * (401, 403) carries a LoginErrorResponse; other failures throw ApiException with the body.
 */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Agency
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface IAgencyClient
    {
        System.Threading.Tasks.Task SetCurrentAgencyAsync(string agencyId);

        System.Threading.Tasks.Task SetCurrentAgencyAsync(string agencyId, System.Threading.CancellationToken cancellationToken);
    }

    public partial class AgencyClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, IAgencyClient
    {
        private readonly System.Net.Http.HttpClient _httpClient;

        public AgencyClient(System.Net.Http.HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public virtual System.Threading.Tasks.Task SetCurrentAgencyAsync(string agencyId) =>
            SetCurrentAgencyAsync(agencyId, System.Threading.CancellationToken.None);

        public virtual System.Threading.Tasks.Task SetCurrentAgencyAsync(string agencyId, System.Threading.CancellationToken cancellationToken) =>
            SendAsync<Login.LoginErrorResponse>(_httpClient, CreateRequest("PUT", "v1/agency/current/" + Escape(agencyId)), cancellationToken, 401, 403);
    }
}
