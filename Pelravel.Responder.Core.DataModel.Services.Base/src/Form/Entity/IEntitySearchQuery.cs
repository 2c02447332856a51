/*
 * An entity search that is built ahead of time and run later through SearchAsync, with a
 * cancellation token.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IEntitySearchQuery
{
    public Task<IEntitySearchResults> SearchAsync(CancellationToken cancellationToken);
}
