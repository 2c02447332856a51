/*
 * Real-number result field on the simple primitive binding, kind starting as Real.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;

public class RealResultFieldSpec : BaseSimplePrimitiveResultFieldSpec, IRealFieldSpec
{
    public RealResultFieldSpec() : base(ResultFieldKind.Real)
    {
    }
}
