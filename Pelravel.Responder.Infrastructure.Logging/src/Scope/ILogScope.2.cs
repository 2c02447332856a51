/*
 * Fluent contract for filling a log scope's properties; each method returns the scope so calls
 * chain, as in s.EndOperation().OperationFailure(). Item and Items pair a type setter with an id
 * or ids setter.
 */
namespace Pelravel.Responder.Infrastructure.Logging.Scope;

public interface ILogScope
{
    ILogScope AddProperty(string key, object value);
    ILogScope SuppressProperty(string key);
    ILogScope OperationCategory(OperationCategory operationCategory);
    ILogScope StartOperation();
    ILogScope EndOperation();
    ILogScope OperationSuccess();
    ILogScope OperationFailure();
    ILogScope EventType(string eventType);
    ILogScope ItemType(ItemType itemType);
    ILogScope ItemTypeName(string itemTypeName);
    ILogScope ItemId(string itemId);
    ILogScope ItemIds(IEnumerable<string> itemIds);
    ILogScope Item(ItemType itemType, string itemId);
    ILogScope Items(ItemType itemType, IEnumerable<string> itemIds);
}
