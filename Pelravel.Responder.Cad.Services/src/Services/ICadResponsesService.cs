/*
 * Registers and removes response handlers for pending transactions, keyed by correlation ID.
 */
namespace Pelravel.Responder.Cad.Services.Services;

public interface ICadResponsesService
{
    public void RegisterResponse(string correlationId, ICadResponseHandler pendingTransaction);

    public void UnRegisterResponse(string correlationId);
}
