/*
 * Keeps one trace id per asynchronous flow in an AsyncLocal. A value set in a method is seen by
 * code it then awaits or starts, but a value set inside an awaited async method is not seen by its
 * caller afterward. NewTraceId creates and stores a fresh GUID string. EnsureTraceId creates one
 * only when none is present and reports it through a callback. ClearTraceId sets the flow's value
 * back to null.
 */
using System.Threading;

namespace Pelravel.Responder.Infrastructure.Logging.Trace {
    public static class TraceIdManager {
        /// <summary>
        /// Trace ID using AsyncLocal, which flows across the entire app.
        /// </summary>
        private static readonly AsyncLocal<string?> _asyncLocalTraceId = new();

        /// <summary>
        /// Get the async local trace ID.
        /// If not set, returns null.
        /// </summary>
        public static string? TraceId => _asyncLocalTraceId.Value;


        /// <summary>
        /// Generate and set a new trace id.
        /// </summary>
        /// <returns> the new trace id. </returns>
        public static string NewTraceId() {
            // The id is always a new GUID in its default hyphenated text form, so repeated calls
            // never reuse a value.
            var newTraceId = GenerateTraceId();
            _asyncLocalTraceId.Value = newTraceId;
            return newTraceId;
        }

        /// <summary>
        /// Ensures a trace id is initialized. Generates a new one if it's not present.
        /// Regardless, it acts as a getter, returning the current trace id.
        /// </summary>
        /// <param name="newTraceIdAction">
        /// An action to perform with a new trace id. It is only invoked when no trace id
        /// was present; the new trace id is set before the action runs.
        /// </param>
        /// <returns>
        /// returns the current traceId.
        /// </returns>
        public static string? EnsureTraceId(Action<string> newTraceIdAction) {
            // evaluate action to create new traceId if TraceId is null
            if (TraceId == null) {
                // The new id is stored before the callback runs, so the callback can already read
                // it through TraceId.
                newTraceIdAction(NewTraceId());
            }

            // When an id already existed, the callback is never invoked and that existing id is
            // returned unchanged.
            return TraceId; 
        }

        /// <summary>
        /// Clear the async local trace ID (set the value to null).
        /// </summary>
        public static void ClearTraceId() {
            _asyncLocalTraceId.Value = null;
        }

        /// <summary>
        /// Generate a new trace id (GUID).
        /// </summary>
        private static string GenerateTraceId() {
            return Guid.NewGuid().ToString();
        }
    }
}
