/*
 * Time result field on the simple primitive binding, with kind starting as Time.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;

public class TimeResultFieldSpec : BaseSimplePrimitiveResultFieldSpec, ITimeFieldSpec
{
    public TimeResultFieldSpec() : base(ResultFieldKind.Time)
    {
    }
}
