/*
 * Text result field that binds through the simple primitive binding and implements the text field
 * interface; its kind starts as Text.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;

public class TextResultFieldSpec : BaseSimplePrimitiveResultFieldSpec, ITextFieldSpec
{
    public TextResultFieldSpec() : base(ResultFieldKind.Text)
    {
    }
}
