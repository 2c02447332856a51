using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.EntitySearch
{
    public interface IInternalEntitySearchQuery : IEntitySearchQuery
    {
        bool IsSufficientForSearch { get; }
    }
}
