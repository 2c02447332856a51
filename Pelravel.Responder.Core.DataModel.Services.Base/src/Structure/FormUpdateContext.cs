/*
 * Collects what happened during one locked update: any changes, whether the form's state changed,
 * and which entity bindings were touched. It also fires update events with itself as the context.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure;

public class FormUpdateContext
  : BaseUpdateContext<IFormUpdateContext>,
    IFormUpdateContext
{
  private bool _isStateChange;

  /// <summary>
  /// A set, so recording the same binding twice keeps one entry.
  /// </summary>
  private ISet<IBinding> _entityChanges = new HashSet<IBinding>();

  public bool IsStateChange
  {
    get
    {
      lock (Lock)
      {
        return _isStateChange;
      }
    }
  }

  public void RecordStateChange()
  {
    lock (Lock)
    {
      // Both state and entity changes also count as general changes, so HasChanges becomes true.
      RecordChange();
      _isStateChange = true;
    }
  }

  public ISet<IBinding> EntityChanges
  {
    get
    {
      lock (Lock)
      {
        // Returns the live set itself, not a copy.
        return _entityChanges;
      }
    }
  }

  public void RecordEntityChange(IBinding entityBinding)
  {
    lock (Lock)
    {
      RecordChange();
      _entityChanges.Add(entityBinding);
    }
  }

  public override void FireEvent(InternalUpdateEvent<IFormUpdateContext>? eventHandler) =>
    eventHandler?.Invoke(this);

  public override void FireEvent<TEventArgs>(
    InternalUpdateEvent<IFormUpdateContext, TEventArgs>? eventHandler,
    TEventArgs value
  ) => eventHandler?.Invoke(this, value);
}
