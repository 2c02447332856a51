/*
 * A single-value suggesting text field whose suggested codes come from a dependent filter in its
 * configuration. FilteredCodes keeps a list copy of the filter's codes until the filter reports a
 * change. Unlike the other dependent fields, the change handler raises the internal event at once
 * and queues a separate action on the update context. That action clears the cache again and
 * raises the public FilteredCodesChanged event itself. Activate attaches the handler and starts
 * the filter, and Deactivate reverses both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using ICodeField = Pelravel.Responder.Core.DataModel.Services.Form.Field.ICodeField;
using IInternalDependentSuggestingTextField = Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.IInternalDependentSuggestingTextField;
using IDependentChoiceFilter = Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.IDependentChoiceFilter;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class DependentSuggestingTextField :
    BaseSingleSuggestingTextField<IDependentSuggestingTextFieldTypeSpec>,
    IInternalDependentSuggestingTextField
{
    private readonly IDependentChoiceFilter  _dependentFilter;
    private ICollection<Code>? _filteredCodeCache;
    
    public DependentSuggestingTextField(IFieldContext context, IDependentSuggestingTextFieldConfig fieldConfig) : base(context.LoggerFactory.CreateLogger<DependentSuggestingTextField>(), context,
        fieldConfig)
    {
        _dependentFilter = fieldConfig.DependentFilter;
        _filteredCodeCache = null;
    }

    /// <summary>
    /// Declared nullable, but the getter returns either the cached list or a new one built from the
    /// filter's codes.
    /// </summary>
    public IEnumerable<Code>? FilteredCodes
    {
        get
        {
            lock (RootLock)
            {
                return _filteredCodeCache ??= _dependentFilter.FilteredCodes.ToList();
            }
        }
    }
    public event InternalUpdateEvent<IFormUpdateContext>? InternalFilteredCodesChanged;
    public event EventHandler? FilteredCodesChanged;

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        // Attaching before activating means a change reported while the filter starts is still
        // handled.
        _dependentFilter.InternalFilteredCodesChanged += DependentFilterOnInternalFilteredCodesChanged;
        _dependentFilter.Activate(this, context);
    }

#pragma warning disable RCS1163 // Unused parameter.
    /// <summary>
    /// Receives filter change reports; the sender is not used.
    /// </summary>
    private void DependentFilterOnInternalFilteredCodesChanged(object? sender, IFormUpdateContext updateContext)
    {
        _filteredCodeCache = null;
        InternalFilteredCodesChanged?.Invoke(updateContext);
        // The public event is not raised here. It is queued as an action on the update context,
        // while internal listeners were already told.
        updateContext.RunActionPostUpdate(DependentChoiceFilterOnFilteredCodesChanged);
    }
#pragma warning restore RCS1163 // Unused parameter.

    private void DependentChoiceFilterOnFilteredCodesChanged()
    {
        // By the time the queued action runs, an internal listener may have read FilteredCodes and
        // rebuilt the cache. Clearing again makes the next read after the public event ask the
        // filter afresh.
        _filteredCodeCache = null;
        FilteredCodesChanged?.Invoke(this, EventArgs.Empty);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);
        _dependentFilter.InternalFilteredCodesChanged -= DependentFilterOnInternalFilteredCodesChanged;
        // Once unsubscribed, the queued-action path is no longer started by filter changes.
        _dependentFilter.Deactivate();
    }
}
