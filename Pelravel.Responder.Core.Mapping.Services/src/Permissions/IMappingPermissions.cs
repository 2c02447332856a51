/*
 * Says which map features the agency's configuration and the loaded data make available.
 */
namespace Pelravel.Responder.Core.Mapping.Services.Permissions
{
    public interface IMappingPermissions
    {
        /// <summary>
        /// Whether a route to a place can be planned.
        /// </summary>
        bool IsMapRoutingAvailable();
    }
}
