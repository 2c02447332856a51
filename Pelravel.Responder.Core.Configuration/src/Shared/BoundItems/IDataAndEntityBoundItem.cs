/*
 * An item bound both to its data and to its entity through the same binding type; covariant like
 * IDataBoundItem and IEntityBoundItem, which it joins.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;

public interface IDataAndEntityBoundItem<out TBinding> : IDataBoundItem<TBinding>, IEntityBoundItem<TBinding>
	where TBinding : IBinding
{
}
