/*
 * Event data giving the kind of entity change and, optionally, the previous value; the status-only
 * constructor leaves OldValue at default, which is null for reference types.
 */
namespace Pelravel.Responder.App.Services.Cad.Services;

public class EntityChangeArgs<TValue> : EventArgs
{
	public EntityChangeArgs(EntityChangeType type)
		: this(default!, type)
	{
	}

	public EntityChangeArgs(TValue oldValue, EntityChangeType type)
	{
		OldValue = oldValue;
		Type = type;
	}

	/// <summary>
	/// Gets the old value.
	/// </summary>
	public TValue? OldValue { get; }

	/// <summary>
	/// Gets the type of argument.
	/// </summary>
	public EntityChangeType Type { get; }
}
