/*
 * Base class for CAD entities: field setters report whether anything actually changed, and
 * FireContentsChanged queues both content events on the update context, so they fire after the
 * update.
 */
using Pelravel.Responder.Cad.Services.Models;

namespace Pelravel.Responder.Cad.Services.Internal.Models;

public abstract class CadEntityBase : ICadEntity
{
  public event EventHandler? EntityContentsChanged;
  public event EventHandler? ContentsChanged;

  protected virtual void FireContentsChanged(ICadUpdateContext updateContext)
  {
    updateContext.FireEventPostUpdate(EntityContentsChanged, this);
    updateContext.FireEventPostUpdate(ContentsChanged, this);
  }

  protected bool SetValueUnsafe<T>(ref T storage, T value)
  {
    // Uses the type's default equality, so assigning an equal value returns false and the field is
    // left unchanged.
    if (!EqualityComparer<T>.Default.Equals(storage, value))
    {
      storage = value;
      return true;
    }

    return false;
  }

  protected bool AggregateValueUpdates(params Func<bool>[] updates)
  {
    var hasChanges = false;
    // Every update runs without short-circuiting, so all fields are applied even after the first
    // change.
    foreach (var update in updates)
      if (update())
        hasChanges = true;
    return hasChanges;
  }
}
