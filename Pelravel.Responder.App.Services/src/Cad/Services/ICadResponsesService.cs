/*
 * Registers and removes handlers keyed by correlation id, so a response can reach its pending
 * transaction.
 */
namespace Pelravel.Responder.App.Services.Cad.Services
{
    public interface ICadResponsesService
    {
        void RegisterResponse(string correlationId, ICadResponseHandler pendingTransaction);
        void UnRegisterResponse(string correlationId);
    }
}
