/*
 * Narrows a code field's choices to the codes listed by the choice currently selected in another
 * field. Activate binds the filter to the field and subscribes to an expression value source built
 * from the DependsOn setting. When that source changes, the filter raises its change events, and
 * FilteredCodes recomputes the list on every read. Deactivate unsubscribes and drops the binding,
 * after which the list is empty.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Filter;

public class DependsOnChoiceFilter: IDependentChoiceFilter
{
    private readonly IValueSourceFactory _valueSourceFactory;
    private readonly IDependentFieldSpec _dependentFieldSpec;
    private IValueSource<Code?>? _parentValueSource;
    private ICodeField? _dependentField;

    public DependsOnChoiceFilter(IValueSourceFactory valueSourceFactory, IDependentFieldSpec dependentFieldSpec)
    {
        _valueSourceFactory = valueSourceFactory;
        _dependentFieldSpec = dependentFieldSpec; 
    }
    
    public IEnumerable<Code> FilteredCodes => Evaluate();

    public event EventHandler? FilteredCodesChanged;
    public event EventHandler<IFormUpdateContext>? InternalFilteredCodesChanged;

    
    /// <summary>
    /// Only the first call binds. Later calls are ignored until Deactivate clears the field, so the
    /// filter follows one field at a time.
    /// </summary>
    public void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        if (_dependentField == null)
        {
            _dependentField = dependentField;
            _parentValueSource = _valueSourceFactory.CreateExpressionValueSource<Code?>(_dependentField, _dependentFieldSpec.DependsOn);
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

    /// <summary>
    /// The public event is queued through the update context and fires after the update finishes,
    /// while the internal event is raised at once with the same context.
    /// </summary>
    private void ParentValueSourceOnInternalValueChanged(IFormUpdateContext context)
    {
        context.FireEventPostUpdate(FilteredCodesChanged, this);
        InternalFilteredCodesChanged?.Invoke(this, context);
    }
    
    /// <summary>
    /// Keeps the dependent field's codes whose Id appears in the selected code's DependentCodes, in
    /// the dependent field's order. An id listed twice yields that code twice. No selection, no id
    /// list or no activation gives an empty result.
    /// </summary>
    private IEnumerable<Code> Evaluate()
    {
        var dependentCodeIds = _parentValueSource?.Value?.DependentCodes;
        if (dependentCodeIds != null)
        {
           return _dependentField!.Codes.Join(dependentCodeIds, c => c.Id, i => i, (c, _) => c);
        }
        else
        {
            return Enumerable.Empty<Code>();
        }
    }
}
