/*
 * Text search input field. The constructor hands SearchInputFieldKind.Text to the shared primitive
 * base, and that is all it adds.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

// ReSharper disable once CheckNamespace
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive;

public class TextSearchInputFieldSpec : BaseSimplePrimitiveSearchInputFieldSpec, ITextFieldSpec
{
    public TextSearchInputFieldSpec() : base(SearchInputFieldKind.Text)
    {
    }
}
