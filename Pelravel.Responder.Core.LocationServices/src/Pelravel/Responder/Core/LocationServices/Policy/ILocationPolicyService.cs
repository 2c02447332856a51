/*
 * Contract for setup and for asynchronously sending logout and shutdown.
 */
namespace Pelravel.Responder.Core.LocationServices.Policy;

public interface ILocationPolicyService
{
    void SetUp();
    Task SendLogoutAsync();
    Task SendShutdownAsync();
}
