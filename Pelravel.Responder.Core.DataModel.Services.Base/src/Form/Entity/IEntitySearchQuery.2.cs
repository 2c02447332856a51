/*
 * A query that runs an entity search asynchronously, takes a cancellation token and may yield null
 * results.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IEntitySearchQuery
{
    Task<IEntitySearchResults?> SearchAsync(CancellationToken cancellationToken);
}
