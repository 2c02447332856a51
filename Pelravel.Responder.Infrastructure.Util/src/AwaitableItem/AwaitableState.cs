/*
 * Lifecycle states of an awaitable container; every state except Incomplete counts as complete.
 */
namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem;

public enum AwaitableState
{
    Incomplete,
    Set,
    Cancelled,
    Failed
}
