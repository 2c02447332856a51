/*
 * Narrows a code field's choices to codes whose filter property matches the text of another value,
 * read through an expression value source built from the FilteredBy path. Activate binds the field
 * and subscribes, value changes raise the filter's events, and each read of FilteredCodes
 * re-evaluates against the current value. With split values on, either side may hold a
 * comma-separated list, and a code passes when the lists share an entry.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Filter;

public class FilterByChoiceFilter(
    IValueSourceFactory valueSourceFactory,
    IDependentFieldSpec filteredByFieldSpec,
    ISharedCodeFieldTypeBinding codeBinding)
    : IDependentChoiceFilter
{
    private readonly IValueSourceFactory _valueSourceFactory = valueSourceFactory;
    private readonly IDependentFieldSpec _filteredByFieldSpec = filteredByFieldSpec;
    private readonly ISharedCodeFieldTypeBinding _codeBinding = codeBinding;
    
    private IValueSource<string?>? _filterValueSource;
    private ICodeField? _dependentField;

    public event EventHandler<IFormUpdateContext>? InternalFilteredCodesChanged;
    public event EventHandler? FilteredCodesChanged;

    public IEnumerable<Code> FilteredCodes => Evaluate();

    /// <summary>
    /// Binds only once. Further calls are ignored until Deactivate clears the field.
    /// </summary>
    public void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        if(_dependentField == null)
        {
            _dependentField = dependentField;
            _filterValueSource = _valueSourceFactory.CreateExpressionValueSource<string?>(_dependentField, _filteredByFieldSpec.FilteredBy);
            _filterValueSource.InternalValueChanged += FilterValueSourceOnInternalValueChanged;
        }
    }

    public void Deactivate()
    {
        if (_filterValueSource != null)
        {
            _filterValueSource.InternalValueChanged -= FilterValueSourceOnInternalValueChanged;
        }

        _filterValueSource = null;
        _dependentField = null;
    }

    /// <summary>
    /// The public event is deferred through the context until after the update, while the internal
    /// one fires at once.
    /// </summary>
    private void FilterValueSourceOnInternalValueChanged(IFormUpdateContext context)
    {
        context.FireEventPostUpdate(FilteredCodesChanged, this);
        InternalFilteredCodesChanged?.Invoke(this, context);
    }
    /// <summary>
    /// Before activation no codes are offered. Once active, a null filter value counts as empty
    /// text, so it matches only codes whose filter property is empty or absent.
    /// </summary>
    private IEnumerable<Code> Evaluate()
    {
        if(_filterValueSource == null || _dependentField == null)
        {
            return [];
        }
        var filterByValue = _filterValueSource.Value ?? string.Empty;
        return _dependentField.Codes.Where(code => IsValidChoice(_codeBinding.Filter, code, filterByValue, false));
    }

    /// <summary>
    /// Without split values the two strings must be exactly equal, including case and spaces.
    /// </summary>
    private static bool IsValidChoice(string bindingFilter, Code code, string filterByValue, bool useCommaSplitValues)
    {
        filterByValue ??= string.Empty;
        var value = code.GetCodeProperty(bindingFilter) ?? string.Empty;
        if (useCommaSplitValues)
        {
            // Each side becomes a set of trimmed comma-separated pieces. Text with no comma gives
            // a one-item set, so the single-value branches below compare whole strings.
            var setFilterByValue = filterByValue.Split(',').Select(v => v.Trim()).ToHashSet();
            var setValue = value.Split(',').Select(v => v.Trim()).ToHashSet();

            bool result;
            // For filter "A, B" and value "B,C", the sets {A,B} and {B,C} share B, so the code is
            // kept. For filter "A, B" and value "B", the filter set is checked for B. For filter
            // "B" and value "A,B", the value set is checked for B.
            if (setFilterByValue.Count > 1 && setValue.Count > 1) // If both filter and value are multivalue - then piecewise comparison
            {
                result = setFilterByValue.Intersect(setValue).Any();
            }
            else if (setFilterByValue.Count > 1) // Filter by value is multivalue, but Value is single, compare in respect of dependent (filter by value)
            {
                result = setFilterByValue.Contains(value);
            }
            else if (setValue.Count > 1) // Value is multivalue, but filter by value is single, compare in respect of Value
            {
                result = setValue.Contains(filterByValue);
            }
            else // Plain comparison
            {
                result = value == filterByValue;
            }
            return result;
        }
        return value == filterByValue;
    }
}
