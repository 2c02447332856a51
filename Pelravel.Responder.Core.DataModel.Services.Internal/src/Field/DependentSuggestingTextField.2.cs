/*
 * Single suggesting text field that offers codes narrowed by a dependent choice filter from its
 * configuration. The filter's current codes are materialised into a list on first request under
 * the root lock and served from that cache afterwards. When the filter signals
 * FilteredCodesChanged, the cache is emptied and the field raises its own FilteredCodesChanged.
 * Activate hooks the handler and then activates the filter; Deactivate unhooks it and then
 * deactivates the filter. These calls have to be balanced.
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
  public class DependentSuggestingTextField :
    BaseSingleSuggestingTextField<IDependentSuggestingTextFieldTypeSpec>,
    IDependentSuggestingTextField
  {
    private readonly IDependentChoiceFilter _dependentFilter;
    private ICollection<Code> _filteredCodeCache;

    public DependentSuggestingTextField(
      IFieldContext context,
      IDependentSuggestingTextFieldConfig fieldConfig) : base(context.LoggerFactory.CreateLogger<DependentSuggestingTextField>(), context, fieldConfig)
    {
      _dependentFilter = fieldConfig.DependentFilter;

      _filteredCodeCache = null;
    }

    public event EventHandler FilteredCodesChanged;

    public IEnumerable<Code> FilteredCodes
    {
      get
      {
        lock (RootLock)
        {
          // The lock keeps concurrent readers from building the list at the same time; the copy is
          // reused until a change resets it.
          return _filteredCodeCache ??= _dependentFilter.FilteredCodes.ToList();
        }
      }
    }

    public override void Activate(IFormUpdateContext context)
    {
      base.Activate(context);
      // Hooking before the filter's Activate means changes fired during activation aren't missed.
      _dependentFilter.FilteredCodesChanged += DependentChoiceFilterOnFilteredCodesChanged;
      _dependentFilter.Activate(this, context);
    }

    private void DependentChoiceFilterOnFilteredCodesChanged(object sender, EventArgs eventArgs)
    {
      // After this reset, the first read of FilteredCodes queries the filter again.
      _filteredCodeCache = null;

      FilteredCodesChanged?.Invoke(this, EventArgs.Empty);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
      base.Deactivate(context);
      _dependentFilter.FilteredCodesChanged -= DependentChoiceFilterOnFilteredCodesChanged;
      _dependentFilter.Deactivate();
    }
  }
}
