/*
 * Year-month search input field. The constructor hands SearchInputFieldKind.YearMonth to the
 * shared primitive base, and that is all it adds.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

// ReSharper disable once CheckNamespace
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive;

public class YearMonthSearchInputFieldSpec : BaseSimplePrimitiveSearchInputFieldSpec, IYearMonthFieldSpec
{
    public YearMonthSearchInputFieldSpec() : base(SearchInputFieldKind.YearMonth)
    {
    }
}
