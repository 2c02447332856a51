/*
 * Fluent setters that write fixed keys into the scope dictionary, each returning the same scope
 * for chaining.
 */
namespace Pelravel.Responder.Infrastructure.Logging.Scope;

public partial class LogScope
{
    public ILogScope AddProperty(string key, object value)
    {
        // Dictionary.Add throws ArgumentException on an existing key, so setting one key twice on
        // a scope fails; StartOperation followed by EndOperation both write eventType and throw,
        // as does a caller-added traceId when Begin later adds its own.
        Add(key, value);

        return this;
    }

    public ILogScope SuppressProperty(string key)
    {
        // Writes the key with a null value instead of leaving it absent; Dictionary accepts null
        // values.
        return AddProperty(key, null);
    }

    public ILogScope OperationCategory(OperationCategory operationCategory)
    {
        return AddProperty("operationCategory", operationCategory);
    }

    public ILogScope StartOperation()
    {
        return EventType("StartOperation");
    }

    public ILogScope EndOperation()
    {
        return EventType("EndOperation");
    }

    public ILogScope OperationSuccess()
    {
        return AddProperty("operationOutcome", "Success");
    }

    public ILogScope OperationFailure()
    {
        return AddProperty("operationOutcome", "Failure");
    }

    public ILogScope EventType(string eventType)
    {
        return AddProperty("eventType", eventType);
    }

    public ILogScope ItemType(ItemType itemType)
    {
        return AddProperty("itemType", itemType);
    }

    /// <summary>
    /// Uses the same itemType key as ItemType, so the string and enum forms are alternatives, and
    /// calling both on one scope throws.
    /// </summary>
    public ILogScope ItemTypeName(string itemType)
    {
        return AddProperty("itemType", itemType);
    }

    public ILogScope ItemId(string itemId)
    {
        return AddProperty("itemId", itemId);
    }

    public ILogScope ItemIds(IEnumerable<string> itemIds)
    {
        return AddProperty("itemIds", itemIds);
    }

    public ILogScope Item(ItemType itemType, string itemId)
    {
        return ItemType(itemType)
            .ItemId(itemId);
    }

    public ILogScope Items(ItemType itemType, IEnumerable<string> itemIds)
    {
        return ItemType(itemType)
            .ItemIds(itemIds);
    }
}
