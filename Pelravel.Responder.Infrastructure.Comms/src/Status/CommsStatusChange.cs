/*
 * Event data for a comms status transition; HasStatusChanged compares old and new with
 * object.Equals, so two nulls count as unchanged.
 */
namespace Pelravel.Responder.Infrastructure.Comms.Status
{
    public class CommsStatusChange : EventArgs
    {
        public CommsStatus OldStatus { get; }
        public CommsStatus NewStatus { get; }

        public CommsStatusChange(CommsStatus oldStatus, CommsStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public bool HasStatusChanged()
        {
            return !Equals(OldStatus, NewStatus);
        }
    }
}
