namespace Pelravel.Responder.Core.Login.Internal.UserProvisioning;

/// <summary>
///     Check that current user allows Wildfire operation
/// </summary>
public interface IUserProvisioningChecker
{
    Task<bool> RequireUserProvisioningAsync();
    
    Task WaitUntilUserProvisioningCompleteAsync();
}
