using System.CodeDom.Compiler;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Login {
    [GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface ILoginClient {
        Task<CADPermissions> CadPermissionRequestAsync(CadPermissionsRequest body);
        Task<CADPermissions> CadPermissionRequestAsync(CadPermissionsRequest body, CancellationToken cancellationToken);
        Task<LoginResponse> LoginAsync(LoginRequest body);
        Task<LoginResponse> LoginAsync(LoginRequest body, CancellationToken cancellationToken);
        Task<LoginV2Response> LoginV2Async(LoginRequest body);
        Task<LoginV2Response> LoginV2Async(LoginRequest body, CancellationToken cancellationToken);
        Task<StateQueryLoginResponse> StateQueryLoginAsync(StateQueryLoginRequest body);
        Task<StateQueryLoginResponse> StateQueryLoginAsync(StateQueryLoginRequest body, CancellationToken cancellationToken);
        Task<StateQueryLoginStatus> StateQueryLoginStatusAsync(string deviceId);
        Task<StateQueryLoginStatus> StateQueryLoginStatusAsync(string deviceId, CancellationToken cancellationToken);
        Task LogoutAsync(LogoutRequest body);
        Task LogoutAsync(LogoutRequest body, CancellationToken cancellationToken);
    }
}
