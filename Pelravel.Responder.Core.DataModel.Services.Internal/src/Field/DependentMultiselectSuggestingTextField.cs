/*
 * A multiselect suggesting text field whose suggested codes are narrowed by a dependent filter
 * from its configuration. Suggestions are read through FilteredCodes, which keeps a list copy of
 * the filter's codes until the filter reports a change. On a change, the copy is discarded and the
 * public event is passed to the update context. The internal event is raised directly. The filter
 * is started in Activate and stopped in Deactivate, and the change handler is attached only in
 * between.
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
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using IInternalDependentMultiselectSuggestingTextField = Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.IInternalDependentMultiselectSuggestingTextField;
using ICodeField = Pelravel.Responder.Core.DataModel.Services.Form.Field.ICodeField;
using IDependentChoiceFilter = Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.IDependentChoiceFilter;
using IValueSource = Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.IValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class DependentMultiselectSuggestingTextField :
    BaseMultiselectSuggestingTextField<IDependentMultiselectSuggestingTextFieldTypeSpec>,
    IInternalDependentMultiselectSuggestingTextField
{
    private readonly IDependentChoiceFilter _dependentFilter;
    /// <summary>
    /// A list copy of the filter's codes, or null when it must be rebuilt on the next read.
    /// </summary>
    private ICollection<Code>? _filteredCodeCache;

    public DependentMultiselectSuggestingTextField(IFieldContext context, IDependentMultiselectSuggestingTextFieldConfig fieldConfig)
        : base(context.LoggerFactory.CreateLogger<DependentMultiselectSuggestingTextField>(), context, fieldConfig)
    {
        _dependentFilter = fieldConfig.DependentFilter;
        _filteredCodeCache = null;
    }

    public IEnumerable<Code> FilteredCodes
    {
        get
        {
            lock (RootLock)
            {
                // The first read after construction or after a change enumerates the filter once;
                // every later read returns the same list. A filter with no codes gives an empty
                // list that stays cached.
                return _filteredCodeCache ??= _dependentFilter.FilteredCodes.ToList();
            }
        }
    }

    public event InternalUpdateEvent<IFormUpdateContext>? InternalFilteredCodesChanged;
    public event EventHandler? FilteredCodesChanged;

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        // The handler is attached before the filter starts, so a change it reports while starting
        // still clears the cache.
        _dependentFilter.InternalFilteredCodesChanged += DependentChoiceFilterOnFilteredCodesChanged;
        _dependentFilter.Activate(this, context);
    }

    private void DependentChoiceFilterOnFilteredCodesChanged(object? sender, IFormUpdateContext context)
    {
        // The cache is cleared first so that any listener reading FilteredCodes from either event
        // gets the filter's new codes.
        _filteredCodeCache = null;
        context.FireEventPostUpdate(FilteredCodesChanged, this);
        InternalFilteredCodesChanged?.Invoke(context);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);
        _dependentFilter.InternalFilteredCodesChanged -= DependentChoiceFilterOnFilteredCodesChanged;
        // After this, filter changes no longer clear the cache, so the last list built stays in
        // place.
        _dependentFilter.Deactivate();
    }
}
