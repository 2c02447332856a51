/*
 * Narrows a code field's choices to the codes listed by another value. An expression value source
 * built from the spec's DependsOn yields a Code whose DependentCodes are the allowed ids, and the
 * dependent field's codes are kept where their Id matches one of them. Activate wires the source
 * once and re-raises its changes as FilteredCodesChanged, so listeners re-read FilteredCodes.
 * Deactivate unhooks the source and clears both fields, so a later Activate can bind again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Filter;

public class DependsOnChoiceFilter : IDependentChoiceFilter
{
    private readonly IValueSourceFactory _valueSourceFactory;
    private readonly IDependentFieldSpec _dependentFieldSpec;
    private IValueSource<Code> _parentValueSource;
    private ICodeField _dependentField;

    public event EventHandler FilteredCodesChanged;

    public DependsOnChoiceFilter(IValueSourceFactory valueSourceFactory, IDependentFieldSpec dependentFieldSpec)
    {
        _valueSourceFactory = valueSourceFactory;
        _dependentFieldSpec = dependentFieldSpec;
    }

    /// <summary>
    /// Recomputed on every read; nothing is cached.
    /// </summary>
    public IEnumerable<Code> FilteredCodes => Evaluate();

    public void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        // A second Activate while already bound is ignored, so the change handler is never
        // subscribed twice.
        if (_dependentField == null)
        {
            _dependentField = dependentField;
            _parentValueSource = _valueSourceFactory.CreateExpressionValueSource<Code>(_dependentField, _dependentFieldSpec.DependsOn);
            _parentValueSource.InternalValueChanged += ParentValueSourceOnInternalValueChanged;
        }
    }

    public void Deactivate()
    {
        if (_parentValueSource != null)
        {
            _parentValueSource.InternalValueChanged -= ParentValueSourceOnInternalValueChanged;
        }

        _parentValueSource = null;
        _dependentField = null;
    }

    private void ParentValueSourceOnInternalValueChanged(IFormUpdateContext context)
    {
        FilteredCodesChanged?.Invoke(this, EventArgs.Empty);
    }

    private IEnumerable<Code> Evaluate()
    {
        var parentCodes = _parentValueSource?.Value?.DependentCodes;
        if (parentCodes != null)
        {
            // Join keeps the dependent field's code order and yields a code once for each matching
            // id. For example, codes A, B, C with DependentCodes [C, A] give A, C. An id listed
            // twice in DependentCodes yields that code twice.
            return _dependentField.Codes.Join(parentCodes, c => c.Id, s => s, (c, s) => c);
        }
   
        // With no parent value, or before activation, the result is no codes at all, not the full
        // list.
        return Enumerable.Empty<Code>();
    }
}
