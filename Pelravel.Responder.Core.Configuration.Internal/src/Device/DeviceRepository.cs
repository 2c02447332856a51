/*
 * Saves the device record at machine scope through the object database, passing its item type and
 * two names to the base repository.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.Configuration.Internal.Device;

public class DeviceRepository : BaseItemRepositoryUpgradable<SavedDevice>, IDeviceRepository
{
    public DeviceRepository(
        IObjectDatabase database,
        ILogger<DeviceRepository> logger)
		: base(RepositoryScope.Global, 
			database, 
			logger, 
			ItemType.DeviceSetup,
			"Login",
			"Device")
	{	}


    static readonly Version s_currentVersion = new(1, 0, 0, 0);
    /// <summary>
    /// Only the current version is set up; no upgrade steps from older stored versions are
    /// registered.
    /// </summary>
    protected override void ConfigureUpgrades(IUpgradeBuilder<SavedDevice> builder)
    {
        builder.SetupCurrent(s_currentVersion);
    }
}
