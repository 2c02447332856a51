/*
 * The out parameter makes it covariant: an IDataBoundItem<IChoicePrimitiveBinding> can be used as
 * an IDataBoundItem<ISimplePrimitiveBinding>.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems
{
    public interface IDataBoundItem<out TBinding>
        where TBinding : IBinding
    {
        TBinding? DataBinding { get; }
    }
}
