/*
 * Location result field that binds through the location primitive binding rather than the simple
 * one; its kind starts as Location.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;

public class LocationResultFieldSpec : BasePrimitiveResultFieldSpec<ILocationPrimitiveBinding,
        LocationPrimitiveBinding>,
    ILocationFieldSpec
{
    public LocationResultFieldSpec() : base(ResultFieldKind.Location)
    {
    }
}
