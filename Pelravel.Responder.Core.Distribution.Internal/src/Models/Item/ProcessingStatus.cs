/*
 * Lifecycle states of a distribution item, running from New to Removed.
 */
namespace Pelravel.Responder.Core.Distribution.Internal.Models.Item;

public enum ProcessingStatus
{
    New,
    Inactive,
    Processing,
    Removing,
    Removed
}
