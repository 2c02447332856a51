/*
 * Hands out the next serial number from the pool named by poolType, and reports provisioning
 * through its base interface.
 */
namespace Pelravel.Responder.Core.Configuration.Services
{
    public interface ISerialNumbersService : IServerProvisioningComponent
    {
        public string AllocateNextSerialNumber(string poolType);
    }
}
