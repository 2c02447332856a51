/*
 * Tracks subscriptions to incidents and units. Subscribe and UnSubscribe take a subscriber object
 * and return a bool, while Unsubscribe<T> takes only a subscriber and a type. SubscriptionsChanged
 * signals changes.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;

namespace Pelravel.Responder.App.Services.Cad.Models.Subscriptions;

public interface ICadSubscriptions
{
    event EventHandler? SubscriptionsChanged;

    /// <summary>
    /// Returns subscribed incidents and units together through two out parameters.
    /// </summary>
    void GetSubscriptions(out IReadOnlyCollection<ICadIncident> incidents, out IReadOnlyCollection<ICadUnit> units);

    bool IsSubscribed(ICadSubscribable entity);

    bool Subscribe(ICadSubscribable entity, object subscriber);

    bool UnSubscribe(ICadSubscribable entity, object subscriber);

    bool Unsubscribe<T>(object subscriber) where T : ICadSubscribable;
    
    void ClearAll();
}
