/*
 * The stored device id that the device service restores and saves.
 */
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.Configuration.Internal.Device;

public interface IDeviceRepository : IItemRepository<SavedDevice>
{
}
