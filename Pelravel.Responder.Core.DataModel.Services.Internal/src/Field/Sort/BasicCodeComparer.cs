/*
 * Orders code-table entries by the text of one named code property, ascending or descending, so
 * lists of codes can be sorted by a configured binding. The two extra constructors unpack a sort
 * setting or a category binding into the same three values.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Sort;

public class BasicCodeComparer(string binding, SortDirection direction, SortComparison comparison) : Comparer<Code>
{
    private readonly string _binding = binding;
    private readonly SortDirection _direction = direction;
    private readonly SortComparison _comparison = comparison;

    public BasicCodeComparer(CodeOrderBy orderBy) : this(orderBy.Binding, orderBy.Direction, orderBy.Comparison)
    {
    }

    public BasicCodeComparer(CategoryBinding categoryBinding) : this(categoryBinding.Binding, categoryBinding.Direction,
        categoryBinding.Comparison)
    {
    }

    /// <summary>
    /// Both sides go through string.Compare, which ranks null below any string. A null code gives a
    /// null component, so it sorts first when ascending and last when descending, because negating
    /// the result reverses the whole order.
    /// </summary>
    public override int Compare(Code? code1, Code? code2)
    {
        var primary1 = GetComponent(code1);
        var primary2 = GetComponent(code2);
        
        var compare = string.Compare(primary1, primary2, _comparison == SortComparison.CaseInsensitive ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
        if (_direction == SortDirection.Descending)
        {
            compare = -compare;
        }

        return compare;
    }

    private string? GetComponent(Code? code)
    {
        return code?.GetCodeProperty(_binding);
    }
}
