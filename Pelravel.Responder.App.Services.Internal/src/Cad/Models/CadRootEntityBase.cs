/*
 * Gives root CAD entities a per-instance lock and three update entry points that share one
 * pattern. A fresh update context is created, the caller's update runs inside the lock, and the
 * actions the context queued, such as change events, run only after the lock is released.
 * UpdateAndFire records a change and hands off to UpdateAndFireIfChanged, which queues
 * FireContentsChanged when the context has changes and then calls Update.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

/// <summary>
/// Base class for CAD models that can be stored directly in the CAD model manager, of which there will be only one instance at a time. 
/// Updates are performed while holding the instance's <see cref="CadRootEntityBase.Lock"/>.
/// </summary>
public abstract class CadRootEntityBase : CadEntityBase, ICadRootEntity
{
    /// <summary>
    /// Performs updates to this instance while the lock has been acquired in the given update context.
    /// </summary>
    /// <param name="update">The function to update this class instance while this lock is acquired and post update actions are fired after lock is released.</param>
    protected void Update(Action<ICadUpdateContext> update)
    {
        // A new context is created for each call, so changes and queued actions from one update
        // never leak into another.
        CadUpdateContext context = new();
        using (Lock.EnterScope())
        {
            // If update throws, the using block still releases the lock, but the queued
            // post-update actions are never run.
            update(context);
        }

        // Running these outside the lock means event handlers can read or update this entity
        // without holding its lock.
        context.RunPostUpdateActions();
    }

    /// <summary>
    /// Performs updates to this instance while the lock has been acquired in the given update context,
    /// and fires events if the given context is changed by the update.
    /// </summary>
    /// <param name="update">The function to update this class instance while this lock is acquired and post update actions are fired after lock is released.</param>
    protected void UpdateAndFireIfChanged(Action<ICadUpdateContext> update)
    {
        void UpdateAndFire(ICadUpdateContext updateContext)
        {
            update(updateContext);
            // Events are queued only when something in the update recorded a change.
            if (updateContext.HasChanges)
            {
                FireContentsChanged(updateContext);
            }
        }

        Update(UpdateAndFire);
    }

    /// <summary>
    /// Performs updates to this instance while the lock has been acquired in the given update context,
    /// records a change on the context after the update and so always fires events.
    /// </summary>
    /// <param name="update">The function to update this class instance while this lock is acquired and post update actions are fired after lock is released.</param>
    protected void UpdateAndFire(Action<ICadUpdateContext> update)
    {
        void UpdateAndFireUnsafe(ICadUpdateContext updateContext)
        {
            update(updateContext);
            // The change is recorded after the caller's update, so the contents-changed events
            // always fire.
            updateContext.RecordChange();
        }

        UpdateAndFireIfChanged(UpdateAndFireUnsafe);
    }

    /// <summary>
    /// Gets the lock that must be acquired when performing updates to this object
    /// </summary>
    public Lock Lock { get; } = new();
}
