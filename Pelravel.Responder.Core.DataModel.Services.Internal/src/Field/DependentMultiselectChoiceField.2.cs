/*
 * Multi-select choice field whose offered codes are narrowed by a dependent choice filter from its
 * configuration. The field caches the filter's current codes as a list, built on first read under
 * the root lock shared with the rest of the form. It drops the cache whenever the filter reports a
 * change, then tells its own subscribers through FilteredCodesChanged. The filter is wired up in
 * Activate and unwired in Deactivate, in the same order relative to the base calls. An Activate
 * without a later Deactivate leaves the handler attached to the filter.
 */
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
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
  public class DependentMultiselectChoiceField :
    BaseMultiselectChoiceField<IDependentMultiselectChoiceFieldTypeSpec>,
    IDependentMultiselectChoiceField
  {
    private readonly IDependentChoiceFilter _dependentChoiceFilter;
    private ICollection<Code> _filteredCodeCache;

    public DependentMultiselectChoiceField(
      IFieldContext context,
      IDependentMultiselectChoiceFieldConfig fieldConfig) : base(context.LoggerFactory.CreateLogger<DependentMultiselectChoiceField>(), context, fieldConfig)
    {
      // The cache field is left at its default null, so the first FilteredCodes read builds it.
      _dependentChoiceFilter = fieldConfig.DependentFilter;
    }

    public IEnumerable<Code> FilteredCodes
    {
      get
      {
        lock (RootLock)
        {
          // A non-null cache is returned as is; the filter is consulted again only after a change
          // notification has reset it.
          if (_filteredCodeCache != null)
          {
            return _filteredCodeCache;
          }

          // The list copy fixes the codes at this moment, so callers enumerating the result aren't
          // affected by later filter changes.
          _filteredCodeCache = _dependentChoiceFilter.FilteredCodes.ToList();
          return _filteredCodeCache;
        }
      }
    }

    public override void Activate(IFormUpdateContext context)
    {
      base.Activate(context);
      // The handler is attached before the filter activates, so any change raised during
      // activation is already caught.
      _dependentChoiceFilter.FilteredCodesChanged += DependentChoiceFilterOnFilteredCodesChanged;
      _dependentChoiceFilter.Activate(this, context);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
      base.Deactivate(context);
      _dependentChoiceFilter.FilteredCodesChanged -= DependentChoiceFilterOnFilteredCodesChanged;
      _dependentChoiceFilter.Deactivate();
    }

    private void DependentChoiceFilterOnFilteredCodesChanged(object sender, System.EventArgs eventArgs)
    {
      // Resetting before raising the event guarantees that a subscriber reading FilteredCodes
      // inside its handler sees rebuilt codes.
      _filteredCodeCache = null;

      FilteredCodesChanged?.Invoke(this, System.EventArgs.Empty);
    }

    public event System.EventHandler FilteredCodesChanged;
  }
}
