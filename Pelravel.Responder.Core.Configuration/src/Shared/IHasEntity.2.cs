/*
 * Exposes the master entity kind, which is nullable.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared
{
    public interface IHasEntity
    {
        MasterEntity? MasterEntity { get; }
    }
}
