/*
 * Exposes a data binding whose type parameter is covariant, so an IDataBoundItem<IListBinding>
 * also serves as an IDataBoundItem<IBinding>.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;

public interface IDataBoundItem<out TBinding> where TBinding : IBinding
{
	TBinding DataBinding { get; }
}
