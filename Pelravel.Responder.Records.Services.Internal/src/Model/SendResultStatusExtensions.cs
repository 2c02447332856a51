/*
 * Reports whether a send status is final. The two partial-failure statuses give false, every other
 * defined status gives true, and undefined values throw.
 */
namespace Pelravel.Responder.Records.Services.Internal.Model;

public static class SendResultStatusExtensions
{
    public static bool IsSuccessOrCriticalFailure(this SendResultStatus status)
    {
        switch (status)
        {
            case SendResultStatus.PartialFailureShouldRetry:
            case SendResultStatus.PartialFailureShouldFallbackToRestSend:
                return false;
            case var _ when Enum.IsDefined(status):
                return true;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
