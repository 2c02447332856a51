using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Services
{
    public interface ICadIdentityService
    {
        string UserName { get; }
        string DeviceId { get; }

        Task<string> GetCustomerIdAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Get the agency key of the currently logged in user.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Agency key of the logged in user, null if session is not yet established or of invalid,</returns>
        Task<string> GetUnitAgencyKeyAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Attempts to get the agency key of the logged in user.
        /// </summary>
        /// <returns>Returns the agency key of the logged in user; null when there is no information yet available about the state of the unit.</returns>
        string GetUnitAgencyKey();
    }
}
