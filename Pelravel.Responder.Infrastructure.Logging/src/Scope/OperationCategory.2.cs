/*
 * Values stored under the operationCategory key by LogScope.OperationCategory.
 */
namespace Pelravel.Responder.Infrastructure.Logging.Scope;

public enum OperationCategory
{
    Application,
    Comms,
    Storage
} 
