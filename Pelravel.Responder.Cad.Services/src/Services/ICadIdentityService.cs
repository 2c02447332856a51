/*
 * Exposes the signed-in user name and device ID, plus customer ID and unit agency key; the agency
 * key is available both asynchronously and directly.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Services;

public interface ICadIdentityService
{
    public string UserName { get; }
    
    public string DeviceId { get; }

    public Task<string> GetCustomerIdAsync(CancellationToken cancellationToken);

    public Task<string> GetUnitAgencyKeyAsync(CancellationToken cancellationToken);

    public string GetUnitAgencyKey();
}
