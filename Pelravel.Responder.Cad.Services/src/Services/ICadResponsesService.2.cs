/*
 * Registers and unregisters pending response handlers, keyed by correlation id.
 */
namespace Pelravel.Responder.Cad.Services.Services
{
    public interface ICadResponsesService
    {
        void RegisterResponse(string correlationId, ICadResponseHandler pendingTransaction);
        void UnRegisterResponse(string correlationId);
    }
}
