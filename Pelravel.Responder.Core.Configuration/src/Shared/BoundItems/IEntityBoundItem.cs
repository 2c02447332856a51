/*
 * Follows the same covariant pattern as IDataBoundItem, for the entity binding instead of the data
 * binding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;

public interface IEntityBoundItem<out TBinding> where TBinding : IBinding
{
	TBinding EntityBinding { get; }
}
