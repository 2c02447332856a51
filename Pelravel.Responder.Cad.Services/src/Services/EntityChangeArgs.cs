/*
 * Describes an entity change by its kind and prior value. The type-only constructor leaves
 * OldValue at default, which is null for reference types.
 */
namespace Pelravel.Responder.Cad.Services.Services;


public class EntityChangeArgs<TValue>
{
  public EntityChangeArgs(EntityChangeType type) : this(default, type) { }
  public EntityChangeArgs(TValue oldValue, EntityChangeType type)
  {
    OldValue = oldValue;
    Type     = type;
  }
  public TValue         OldValue { get; }
  public EntityChangeType Type     { get; }
}
