/*
 * Orders codes by a single named code property, compared as text. The property name, direction and
 * comparison kind are given directly or copied from an order-by spec or a category binding, so
 * several of these can be chained in a compound comparer.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Sort;

public class BasicCodeComparer : Comparer<Code>
{
    private readonly string _binding;
    private readonly SortDirection _direction;
    private readonly SortComparison _comparison;

    public BasicCodeComparer(string binding, SortDirection direction, SortComparison comparison)
    {
        _binding = binding;
        _direction = direction;
        _comparison = comparison;
    }

    public BasicCodeComparer(CodeOrderBy orderBy)
        : this(orderBy.Binding, orderBy.Direction, orderBy.Comparison)
    { }

    public BasicCodeComparer(CategoryBinding categoryBinding)
        : this(categoryBinding.Binding, categoryBinding.Direction, categoryBinding.Comparison)
    { }

    public override int Compare(Code code1, Code code2)
    {
        var comp1 = GetComponent(code1);
        var comp2 = GetComponent(code2);
        // Number mode uses a case-insensitive current-culture comparison; every other mode uses a
        // case-sensitive current-culture comparison.
        var comparison = _comparison == SortComparison.Number ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
        // String.Compare ranks null below any string. Codes lacking the property, and null codes,
        // therefore sort first when ascending and last when descending.
        var ret = String.Compare(comp1, comp2, comparison);
        if (_direction == SortDirection.Descending)
        {
            // Negating reverses the order. Callers depend only on the sign of the result.
            ret = -ret;
        }

        return ret;
    }

    private string GetComponent(Code code)
    {
        // A null code gives null instead of throwing.
        return code?.GetCodeProperty(_binding);
    }
}
