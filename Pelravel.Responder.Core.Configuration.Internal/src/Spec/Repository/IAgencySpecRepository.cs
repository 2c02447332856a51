/*
 * The stored agency spec that the spec service reads at load and writes after each download.
 */
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec.Repository;

public interface IAgencySpecRepository : IItemRepository<SavedSpec>
{
}
