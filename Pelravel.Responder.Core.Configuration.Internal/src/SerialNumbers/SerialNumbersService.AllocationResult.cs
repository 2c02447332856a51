/*
 * Carries an allocated serial plus whether a refill is needed and whether it is urgent.
 */
namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public partial class SerialNumbersService
{
    public record AllocationResult(
        string Serial,
        bool RequiresUpdate,
        bool IsPriority)
    {
        public AllocationResult(string serial)
            : this(serial, false, false)
        {
        }
    }
}
