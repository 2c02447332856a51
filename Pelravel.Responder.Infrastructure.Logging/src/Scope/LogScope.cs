/*
 * LogScope is a dictionary of named properties handed to ILogger.BeginScope, so log entries
 * written inside the scope can carry these key/value pairs. Every fluent method funnels into
 * AddProperty, which uses Dictionary.Add, so setting one key twice throws ArgumentException. For
 * example, ItemType followed by ItemTypeName both write "itemType", and OperationFailure after
 * OperationSuccess both write "operationOutcome". The expected order is to add properties,
 * optionally call EnsureTraceId, then call Begin once. Begin tells the returned LogScopeDisposable
 * whether this scope created the flow's trace id, so only that scope clears it.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Trace;

namespace Pelravel.Responder.Infrastructure.Logging.Scope {

    [DebuggerStepThrough]
    public class LogScope : Dictionary<string, object?>, ILogScope {

        private readonly ILogger _logger;
        /// <summary>
        /// Becomes true only when AddTraceId runs during Begin, which means this scope created the
        /// flow's trace id rather than finding one.
        /// </summary>
        private bool _addedTraceId;

        /// <summary>
        /// Set by EnsureTraceId and read only in Begin, so calling EnsureTraceId after Begin has no
        /// effect.
        /// </summary>
        private bool _ensureTraceId;

        public LogScope(ILogger logger) {
            _logger = logger;
        }

        /// <summary>
        /// Begin a LogScope using the _logger dependency
        /// </summary>
        public IDisposable Begin() {
            // The dictionary itself is handed over here, and the traceId entry is added to this
            // same object only afterward.
            var scopeDisposable = _logger.BeginScope(this);

            if(_ensureTraceId) {
                // The callback runs only when the flow had no trace id. A scope nested inside a
                // flow that already has one adds no traceId entry and does not take ownership of
                // it.
                TraceIdManager.EnsureTraceId(AddTraceId);
            }

            // Passing _addedTraceId lets the disposable clear the trace id only when this scope
            // created it, so an inner scope leaves an outer scope's id in place.
            return new LogScopeDisposable(scopeDisposable, _addedTraceId);
        }

        /// <summary>
        /// Ensures a trace id is present in logging scope. Uses TraceIdManager exposed Global Trace Id.
        /// </summary>
        public ILogScope EnsureTraceId() {
            _ensureTraceId = true;
            return this;
        }

        /// <summary>
        /// Adds a log scope item as a traceId property.
        /// </summary>
        /// <param name="traceId"></param>
        private void AddTraceId(string traceId) {
            AddProperty("traceId", traceId);
            _addedTraceId = true;
        }

        public ILogScope AddProperty(string key, object? value) {
            // Dictionary.Add throws ArgumentException when the key is already in this scope, and a
            // null key throws, while a null value is stored as is.
            Add(key, value);
            return this;
        }

        public ILogScope SuppressProperty(string key) {
            // This only stores null under the key within this scope, and it throws if the key was
            // already added to this same scope.
            return AddProperty(key , null);
        }
        
        /******************************************************************************
        *  Developer-provided operational names to be tracked in logging.             *
        ******************************************************************************/
        public ILogScope OperationCategory(OperationCategory operationCategory) {
            return AddProperty("operationCategory", operationCategory);
        }

        
        /****************************************************************************
        *  Start / End identifiers to bracket operations. The fixed string lets     *
        *  a log management system identify the start and end points of any        *
        *  given operation.                                                         *
        ****************************************************************************/
        public ILogScope StartOperation() {
            return EventType("StartOperation");
        }
        
        public ILogScope EndOperation() {
            return EventType("EndOperation");
        }

        public ILogScope OperationSuccess() {
            return AddProperty("operationOutcome", "Success");
        }

        public ILogScope OperationFailure() {
            return AddProperty("operationOutcome", "Failure");
        }
        
        /****************************************************************************
        *  Allow the app to include the eventType as part of a structured logger    *
        *  scope.                                                                   *
        ****************************************************************************/
        public ILogScope EventType(string eventType) {
            return AddProperty("eventType", eventType);
        }
        
        /****************************************************************************
        *  Include the ItemType and ItemId in the logging scope.                    *
        ****************************************************************************/
        public ILogScope ItemType(ItemType itemType) {
            // This writes the same "itemType" key as ItemTypeName, so calling both on one scope
            // throws.
            return AddProperty("itemType", itemType);
        }
        
        public ILogScope ItemTypeName(string itemTypeName) {
            return AddProperty("itemType", itemTypeName);
        }

        public ILogScope ItemId(string itemId) {
            return AddProperty("itemId", itemId);
        }
        
        public ILogScope ItemIds(IEnumerable<string> itemIds) {
            return AddProperty("itemIds", itemIds);
        }

        public ILogScope Item(ItemType itemType, string itemId) {
            // This sets "itemType" and then "itemId", so it cannot be combined with ItemType or
            // ItemId on the same scope.
            return ItemType(itemType).ItemId(itemId);
        }
        
        public ILogScope Items(ItemType itemType, IEnumerable<string> itemIds) {
            return ItemType(itemType).ItemIds(itemIds);
        }
    }
}
