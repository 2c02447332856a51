/*
 * Narrows a code field's choices to codes whose filter property equals a string value. The spec's
 * FilteredBy expression becomes a string value source, and each code's property named by the
 * binding's Filter is compared with that value. Activate binds only once and re-raises value
 * changes as FilteredCodesChanged. Deactivate unhooks the source and clears both the source and
 * the field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Filter;

public class FilterByChoiceFilter : IDependentChoiceFilter
{
    private readonly IValueSourceFactory _valueSourceFactory;
    private readonly IDependentFieldSpec _filteredByFieldSpec;
    private readonly ISharedCodeFieldTypeBinding _codeBinding;
    private IValueSource<string> _filterValueSource;
    private ICodeField _dependentField;

    public event EventHandler FilteredCodesChanged;

    public FilterByChoiceFilter(IValueSourceFactory valueSourceFactory, IDependentFieldSpec filteredByFieldSpec, ISharedCodeFieldTypeBinding codeBinding)
    {
        _valueSourceFactory = valueSourceFactory;
        _filteredByFieldSpec = filteredByFieldSpec;
        _codeBinding = codeBinding;
    }

    public IEnumerable<Code> FilteredCodes => Evaluate();

    public void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        if (_dependentField == null)
        {
            _dependentField = dependentField;
            _filterValueSource = _valueSourceFactory.CreateExpressionValueSource<string>(_dependentField, _filteredByFieldSpec.FilteredBy);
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

    private void FilterValueSourceOnInternalValueChanged(IFormUpdateContext context)
    {
        FilteredCodesChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Requires Activate to have run: both the value source and the dependent field are read
    /// without a null check.
    /// </summary>
    private IEnumerable<Code> Evaluate()
    {
        // Null on either side is treated as the empty string. With no filter value, only codes
        // whose filter property is missing or empty match. With the value "X", only codes whose
        // property is exactly "X" match, using an ordinal, case-sensitive comparison.
        var filterByValue = _filterValueSource.Value ?? String.Empty;
        // Where is lazy. The filter value is captured now, but the codes are tested only as the
        // result is enumerated.
        return _dependentField.Codes.Where(code => Filter(code) == filterByValue);

        string Filter(Code c) => c.GetCodeProperty(_codeBinding.Filter) ?? String.Empty;
    }
}
