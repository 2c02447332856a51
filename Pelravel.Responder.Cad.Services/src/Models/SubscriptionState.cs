/*
 * Whether an entity is subscribed; Unsubscribed is the default value, zero.
 */
namespace Pelravel.Responder.Cad.Services.Models;

public enum SubscriptionState
{
    Unsubscribed,
    Subscribed
}
