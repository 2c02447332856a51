/*
 * A single-choice field whose offered codes come from a dependent filter supplied by its
 * configuration. The first FilteredCodes read copies the filter's codes into a list, and later
 * reads reuse that list. When the filter reports a change, the list is dropped, the public change
 * event is handed to the update context, and the internal event is raised at once. Change reports
 * reach the field only between Activate and Deactivate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using ICodeField = Pelravel.Responder.Core.DataModel.Services.Form.Field.ICodeField;
using IInternalDependentChoiceField = Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.IInternalDependentChoiceField;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class DependentChoiceField :
    BaseSingleChoiceField<IDependentChoiceFieldTypeSpec>,
    IInternalDependentChoiceField
{
    private readonly IDependentChoiceFilter _dependentChoiceFilter;
    /// <summary>
    /// Null means the filter must be read again. It is set by the first FilteredCodes read after
    /// construction or after a change report.
    /// </summary>
    private ICollection<Code>? _filteredCodeCache;


    public DependentChoiceField(IFieldContext context, IDependentChoiceFieldConfig fieldConfig) : base(context.LoggerFactory.CreateLogger<DependentChoiceField>(), context,
        fieldConfig)
    {
        _dependentChoiceFilter = fieldConfig.DependentFilter;
        _filteredCodeCache = null;
    }

    public IEnumerable<Code> FilteredCodes
    {
        get
        {
            lock (RootLock)
            {
                // The first read enumerates the filter into a new list, later reads return that
                // same list, and the first read after a change builds a fresh one. Because the
                // check runs under RootLock, a second reader finds the list already built instead
                // of building its own.
                return _filteredCodeCache ??= _dependentChoiceFilter.FilteredCodes.ToList();
            }
        }
    }

    public event InternalUpdateEvent<IFormUpdateContext>? InternalFilteredCodesChanged;
    public event EventHandler? FilteredCodesChanged;

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        // The handler is attached before the filter is activated, so a change the filter reports
        // while activating still clears the cache.
        _dependentChoiceFilter.InternalFilteredCodesChanged += DependentChoiceFilterOnFilteredCodesChanged;
        _dependentChoiceFilter.Activate(this, context);
    }

    private void DependentChoiceFilterOnFilteredCodesChanged(object? sender, IFormUpdateContext context)
    {
        _filteredCodeCache = null;
        context.FireEventPostUpdate(FilteredCodesChanged, this);
        InternalFilteredCodesChanged?.Invoke(context);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);
        _dependentChoiceFilter.InternalFilteredCodesChanged -= DependentChoiceFilterOnFilteredCodesChanged;
        _dependentChoiceFilter.Deactivate();
    }
}
