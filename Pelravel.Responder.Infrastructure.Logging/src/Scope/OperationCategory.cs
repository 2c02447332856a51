/*
 * Names the broad area an operation belongs to, stored under operationCategory.
 */
namespace Pelravel.Responder.Infrastructure.Logging.Scope {
    public enum OperationCategory {
        Application, Comms, Storage
    }
}
