using Pelravel.Responder.Core.GatewayClients.Generated.Location;

namespace Pelravel.Responder.Core.LocationServices.Internal.Policy;

/// <summary>
/// Interface for classes which participate in location policy updates
/// </summary>
public interface ILocationPolicyUpdatable
{
    /// <summary>
    /// Called when the location policy has been updated
    /// </summary>
    /// <param name="newPolicy">The new policy</param>
    void UpdateWithNewPolicy(LocationTriggers newPolicy);
    
    /// <summary>
    /// Called when the location policy has been reset (eg. on device reset)
    /// </summary>
    public void Reset() { }
}
