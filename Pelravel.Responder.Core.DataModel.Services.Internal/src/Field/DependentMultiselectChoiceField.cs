/*
 * A multiselect choice field whose offered codes are narrowed by a dependent filter taken from its
 * configuration. FilteredCodes turns the filter's codes into a list on first read, under the root
 * lock, and returns that list until the filter reports a change. The change handler clears the
 * list and passes the public FilteredCodesChanged event to the update context. It then raises the
 * internal event to its listeners immediately. Activate wires up the handler and starts the
 * filter, and Deactivate undoes both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using IInternalDependentMultiselectChoiceField = Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.IInternalDependentMultiselectChoiceField;
using ICodeField = Pelravel.Responder.Core.DataModel.Services.Form.Field.ICodeField;
using IValueSource = Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.IValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class DependentMultiselectChoiceField :
    BaseMultiselectChoiceField<IDependentMultiselectChoiceFieldTypeSpec>,
    IInternalDependentMultiselectChoiceField
{
    private readonly IDependentChoiceFilter _dependentChoiceFilter;
    /// <summary>
    /// Stays null until the first FilteredCodes read, and again after each change report, so the
    /// filter is only enumerated when a value is requested.
    /// </summary>
    private ICollection<Code>? _filteredCodeCache;

    public DependentMultiselectChoiceField(IFieldContext context, IDependentMultiselectChoiceFieldConfig fieldConfig) : base(context.LoggerFactory.CreateLogger<DependentMultiselectChoiceField>(),
        context, fieldConfig)
    {
        _dependentChoiceFilter = fieldConfig.DependentFilter;
    }

    public IEnumerable<Code> FilteredCodes
    {
        get
        {
            lock (RootLock)
            {
                // The stale state is marked by null rather than by an empty list, so an empty
                // filter result is still cached: zero codes gives an empty list that later reads
                // return without asking the filter again.
                if (_filteredCodeCache != null)
                    return _filteredCodeCache;
                _filteredCodeCache = _dependentChoiceFilter.FilteredCodes.ToList();
                return _filteredCodeCache;
            }
        }
    }

    public event InternalUpdateEvent<IFormUpdateContext>? InternalFilteredCodesChanged;
    public event EventHandler? FilteredCodesChanged;
    
    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        // Subscribing before activating the filter means a change reported during the filter's
        // activation is not missed.
        _dependentChoiceFilter.InternalFilteredCodesChanged += DependentChoiceFilterOnFilteredCodesChanged;
        _dependentChoiceFilter.Activate(this, context);
    }
    
    public override void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);
        // Once unsubscribed, further filter changes no longer clear the cache or reach this
        // field's listeners.
        _dependentChoiceFilter.InternalFilteredCodesChanged -= DependentChoiceFilterOnFilteredCodesChanged;
        _dependentChoiceFilter.Deactivate();
    }

    private void DependentChoiceFilterOnFilteredCodesChanged(object? sender, IFormUpdateContext context)
    {
        // The cache is cleared before either event goes out, so a listener that reads
        // FilteredCodes from either event rebuilds the list from the filter's new codes.
        _filteredCodeCache = null;
        context.FireEventPostUpdate(FilteredCodesChanged, this);
        InternalFilteredCodesChanged?.Invoke(context);
    }
}
