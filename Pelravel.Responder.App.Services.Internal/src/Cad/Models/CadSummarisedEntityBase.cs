/*
 * Defines the state-independent surface of an entity that can hold a summary, details, both or
 * neither. It declares the removal, obsolete and emptiness members that the generic subclass
 * implements. It also connects the entity to the context's subscription service. Subscribe and
 * Unsubscribe pass this entity and the subscriber to that service, and SubscriptionState is read
 * back from the service on each access. When the service reports a change, OnSubscriptionChanged
 * either raises Subscribed or drops details the unit does not own.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Core.DataModel.Services.Extensions;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

/// <summary>
/// Base class for a CAD entity that may have multiple states, normally a summary and added details objects
/// which arrive separately to conserve data. 
/// </summary>
public abstract class CadSummarisedEntityBase : CadRootEntityBase, ICadSubscribable
{
    /// <summary>
    /// Gets the subscription key used by <see cref="ICadSubscriptionService"/>
    /// </summary>
    public abstract object SubscriptionKey { get; }

    /// <summary>
    /// Removes all information from this instance and depopulates it (set to empty). Typically used when the
    /// entity has been explicitly removed by the server.
    /// </summary>
    /// <remarks>
    /// Any subscription status is maintained in the parent sub model collection.
    /// </remarks>
    public abstract void RemoveAll();

    /// <summary>
    /// Removes the detail information from the current instance, depopulating if the summary is not available,
    /// or revert to summary state if it is. Typically used when the unit gets unsubscribed from this entity.
    /// </summary>
    /// <remarks>
    /// Any subscription status is maintained in the parent sub model collection.
    /// </remarks>
    public abstract void RemoveDetails();

    /// <summary>
    /// Removes the summary information from the current instance, depopulating if the detail is not available.
    /// Typically used when the server has supplied details but not a summary.
    /// </summary>
    /// <remarks>
    /// Any subscription status is maintained in the parent sub model collection.
    /// </remarks>
    public abstract void RemoveSummary();

    /// <summary>
    /// Removes the detail information from the current instance if it doesn't belong to this unit.
    /// </summary>
    public abstract void RemoveDetailsIfNotInCurrentUnit();

    /// <summary>
    /// Sets this instance obsolete so it will not be available in the model, unless force is used.
    /// </summary>
    public abstract void SetObsolete();

    /// <summary>
    /// Gets a flag indicating whether this instance is depopulated, not storing either summary or details data.
    /// </summary>
    public abstract bool IsEmpty { get; }

    /// <summary>
    /// Gets whether this instance has been removed by the server.
    /// </summary>
    public abstract bool IsObsolete { get; }

    /// <summary>
    /// Gets whether this instance has been populated with DTO information e.g. UpdateFromDTO has been called.
    /// </summary>
    public abstract bool DtoAvailable { get; }

    /// <summary>
    /// Gets the ETag for the last loaded details object, or null if not known.
    /// </summary>
    public abstract string? ETag { get; }

    /// <summary>
    /// Gets the context
    /// </summary>
    protected ICadContextInternal Context { get; }

    /// <summary>
    /// Constructs this instance with the given context.
    /// </summary>
    /// <param name="context">The context that this instance is belongs to. This is used to access services.</param>
    protected CadSummarisedEntityBase(ICadContextInternal context)
    {
        // The context is kept for the entity's lifetime and gives access to the subscription
        // service and the coded value source.
        Context = context;
    }

    /// <summary>
    /// Gets the subscription state of the model
    /// </summary>
    public SubscriptionState SubscriptionState =>
        Context.Subscriptions.IsSubscribed(this) ? SubscriptionState.Subscribed : SubscriptionState.Unsubscribed;

    /// <summary>
    /// Registers a subscriber to the dispatch lifetime of this entity.
    /// </summary>
    /// <param name="subscriber">The subscriber</param>
    public void Subscribe(object subscriber)
    {
        // The entity passes itself as the key, and the service tracks which subscribers hold it.
        Context.Subscriptions.Subscribe(this, subscriber);
    }

    /// <summary>
    /// Unregisters a subscriber to the dispatch lifetime of this entity.
    /// </summary>
    /// <param name="subscriber">The subscriber</param>
    public void Unsubscribe(object subscriber)
    {
        Context.Subscriptions.UnSubscribe(this, subscriber);
    }

    /// <summary>
    /// Called by the <see cref="ICadSubscriptionService"/> if the subscription state has changed.
    /// </summary>
    public void OnSubscriptionChanged()
    {
        // The state is queried again rather than passed in, so the branch follows the service's
        // state at the time of the call.
        if (SubscriptionState == SubscriptionState.Subscribed)
        {
            // Raised directly, not through an update context, so handlers run on the calling
            // thread with no entity lock held by this method.
            Subscribed?.Invoke(this, EventArgs.Empty);
        }
        else
        {
            // After an unsubscribe, details are dropped unless this unit owns the entity, and the
            // summary is kept.
            RemoveDetailsIfNotInCurrentUnit();
        }
    }

    /// <summary>
    /// Event that is fired when this instance is subscribed.
    /// </summary>
    public event EventHandler? Subscribed;
}
