/*
 * Gives a spec an optional entity; null means none, which is distinct from Person, member 0.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public interface IHasEntity
{
	MasterEntity? MasterEntity { get; }
}
