/*
 * Single-choice field whose offered codes come from a dependent choice filter supplied by its
 * configuration. The filter's codes are copied once into a cache under the shared root lock and
 * reused until the filter raises FilteredCodesChanged. That event clears the cache and re-raises
 * the event with this field as sender. Activate subscribes and then activates the filter, and
 * Deactivate unsubscribes and then deactivates it. Each Activate therefore has to be matched by
 * one Deactivate, or handlers pile up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
  public class DependentChoiceField :
    BaseSingleChoiceField<IDependentChoiceFieldTypeSpec>,
    IInternalDependentChoiceField,
    IDependentChoiceField
  {
    private readonly IDependentChoiceFilter _dependentChoiceFilter;
    private ICollection<Code> _filteredCodeCache;

    public DependentChoiceField(IFieldContext context, IDependentChoiceFieldConfig fieldConfig) : base(context.LoggerFactory.CreateLogger<DependentChoiceField>(), context, fieldConfig)
    {
      _dependentChoiceFilter = fieldConfig.DependentFilter;

      _filteredCodeCache = null;
    }

    public event EventHandler FilteredCodesChanged;

    public IEnumerable<Code> FilteredCodes
    {
      get
      {
        lock (RootLock)
        {
          // ToList snapshots the filter's sequence so repeated reads don't re-run it. The ??=
          // rebuilds the snapshot only when it was cleared or never built.
          return _filteredCodeCache ??= _dependentChoiceFilter.FilteredCodes.ToList();
        }
      }
    }

    public override void Activate(IFormUpdateContext context)
    {
      base.Activate(context);
      // Subscribing before the filter's own Activate means a change the filter raises while
      // activating still clears the cache.
      _dependentChoiceFilter.FilteredCodesChanged += DependentChoiceFilterOnFilteredCodesChanged;
      _dependentChoiceFilter.Activate(this, context);
    }

    private void DependentChoiceFilterOnFilteredCodesChanged(object sender, EventArgs eventArgs)
    {
      // Clearing makes the next FilteredCodes read rebuild from the filter, so listeners
      // re-reading after the event get fresh codes.
      _filteredCodeCache = null;

      FilteredCodesChanged?.Invoke(this, EventArgs.Empty);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
      base.Deactivate(context);
      _dependentChoiceFilter.FilteredCodesChanged -= DependentChoiceFilterOnFilteredCodesChanged;
      _dependentChoiceFilter.Deactivate();
    }
  }
}
