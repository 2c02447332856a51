/*
 * Extends an entity search query with a flag that tells whether the query holds enough to run a
 * search.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch
{
    public interface IInternalEntitySearchQuery : IEntitySearchQuery
    {
        bool IsSufficientForSearch { get; }
    }
}
