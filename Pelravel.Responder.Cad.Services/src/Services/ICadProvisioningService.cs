/*
 * Serves provisioning as a server provisioning component. Provisioning gives the current value,
 * GetProvisioningAsync returns an awaitable one, and StateChanged signals changes.
 * HasIncidentCreationProvisioning reports whether any initiate handles creation forms.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.Cad.Services.Services;

public interface ICadProvisioningService : IServerProvisioningComponent
{
    public event EventHandler StateChanged;
    
    public ICadProvisioning Provisioning { get; }
    
    public Task<ICadProvisioning> GetProvisioningAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Checks to verify that the provisioning has an Initiate that will handle creation forms
    /// </summary>
    /// <returns>Returns true if provisioning has at least 1 Initiate that will handle creation forms</returns>
    public bool HasIncidentCreationProvisioning();
}
