/*
 * Supplies identity values for the current CAD user and device: a cached username, the device id,
 * and customer and agency keys. The agency key can be read two ways. One is an awaited server
 * request that takes a cancellation token. The other is a synchronous read from the current user
 * session, which needs no round trip.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Cad.Services
{
    /// <summary>
    /// Callers that cannot await use the session-backed getters, and the others can ask the server
    /// for a current value.
    /// </summary>
    public interface ICadIdentityService
    {
        /// <summary>
        /// The current user's username, cached from the last successful user key request.
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// The current device Id.
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// Retrieves the customer Id for the current global org from the server.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<string> GetCustomerIdAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Retrieves the unit's agency key from the server.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<string> GetUnitAgencyKeyAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Retrieves the unit's agency key from the currrent user session.
        /// </summary>
        /// <returns></returns>
        string GetUnitAgencyKey();

        /// <summary>
        /// Retrieves the unit's agency type key from the currrent user session.
        /// </summary>
        /// <returns></returns>
        string GetUnitAgencyTypeKey();
    }
}
