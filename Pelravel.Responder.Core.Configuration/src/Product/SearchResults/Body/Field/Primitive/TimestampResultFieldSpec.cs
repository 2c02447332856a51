/*
 * Timestamp result field: a simple primitive result spec whose constructor fixes Kind to Timestamp
 * and which adds ITimestampFieldSpec.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive
{
    public class TimestampResultFieldSpec
        : BaseSimplePrimitiveResultFieldSpec,
          Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive.ITimestampFieldSpec
    {
        public TimestampResultFieldSpec()
            : base(ResultFieldKind.Timestamp) { }
    }
}
