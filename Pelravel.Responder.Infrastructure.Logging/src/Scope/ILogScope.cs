/*
 * Defines the fluent contract used to configure a log scope before it begins. Each member returns
 * the scope itself, so calls chain inside the configure callback passed to NewScope. For example,
 * s => s.EndOperation().OperationFailure() adds two properties in one expression. The shortcuts
 * each fill a fixed property key with a value, and AddProperty covers any other key.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.Infrastructure.Logging.Scope;

/// <summary>
/// In LogScope every member writes through AddProperty into one dictionary, so each key can be set
/// only once per scope. The fixed keys are operationCategory, eventType, operationOutcome,
/// itemType, itemId and itemIds, and Item and Items each set two of them.
/// </summary>
public interface ILogScope {
    /// <summary>
    /// Add a custom property to structured logger scope
    /// </summary>
    ILogScope AddProperty(string key, object? value);

    /// <summary>
    /// Remove a property from all logs from this point forward.
    /// </summary>
    ILogScope SuppressProperty(string key);

    /// <summary>
    /// Developer-provided operational names to be tracked in logging.
    /// </summary>
    ILogScope OperationCategory(OperationCategory operationCategory);

    /// <summary>
    /// LoggerScope shortcut for eventType("StartOperation")
    /// </summary>
    ILogScope StartOperation();

    /// <summary>
    /// LoggerScope shortcut for eventType("EndOperation")
    /// </summary>
    ILogScope EndOperation();
    
    /// <summary>
    /// LoggerScope shortcut for addProperty("operationOutcome", "Success")
    /// </summary>
    ILogScope OperationSuccess();

    /// <summary>
    /// LoggerScope shortcut for addProperty("operationOutcome", "Failure")
    /// </summary>
    ILogScope OperationFailure();
    
    /// <summary>
    /// LoggerScope shortcut for addProperty("eventType", {eventTypeName})
    /// </summary>
    ILogScope EventType(string eventType);
    
    /// <summary>
    /// LoggerScope shortcut for addProperty("itemType", {itemTypeName})
    /// </summary>
    ILogScope ItemType(ItemType itemType);
    
    /// <summary>
    /// LoggerScope shortcut for addProperty("itemType", {itemTypeName}).
    /// Intended for apps that do not use the ItemType enum.
    /// </summary>
    ILogScope ItemTypeName(string itemTypeName);
    
    /// <summary>
    /// LoggerScope shortcut for addProperty("itemId", itemId)
    /// </summary>
    ILogScope ItemId(string itemId);
    
    /// <summary>
    /// LoggerScope shortcut for addProperty("itemIds", itemIds)
    /// </summary>
    ILogScope ItemIds(IEnumerable<string> itemIds);
    
    /// <summary>
    /// LoggerScope shortcut for addProperty("itemType", itemType).addProperty("itemId", itemId).
    /// </summary>
    ILogScope Item(ItemType itemType, string itemId);
    
    /// <summary>
    /// LoggerScope shortcut for addProperty("itemType", itemType).addProperty("itemIds", itemIds).
    /// </summary>
    ILogScope Items(ItemType itemType, IEnumerable<string> itemIds);
}
