/*
 * Base for primitive result fields bound through the simple primitive binding; subclasses pass
 * only their kind.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;

public class BaseSimplePrimitiveResultFieldSpec : BasePrimitiveResultFieldSpec<ISimplePrimitiveBinding,
        SimplePrimitiveBinding>
{
    public BaseSimplePrimitiveResultFieldSpec(ResultFieldKind kind) : base(kind)
    {
    }
}
