using System;
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Updates
{
    /// <summary>
    /// Generic context object for update. It will be used internally just to see whether we need to raise complete/incomplete events.
    /// </summary>
    public interface IUpdateContext
    {
        /// <summary>
        /// True if changes and events should be raised by calls to the 'fire' methods
        /// </summary>
        bool HasChanges { get; }

        /// <summary>
        /// Mark the context as having made a change to the related update unit.
        /// </summary>
        void RecordChange();

        /// <summary>
        /// Runs an action after an update operation has concluded.
        /// </summary>
        /// <param name="action">>Action to run.</param>
        void RunActionPostUpdate(Action action);

        /// <summary>
        /// Runs an event after an update operation has concluded.
        /// </summary>
        /// <param name="eventHandler">Event to raise.</param>
        /// <param name="source">Source of the event.</param>
        void FireEventPostUpdate(EventHandler eventHandler, object source);

        /// <summary>
        /// Runs an event after an update operation has concluded.
        /// </summary>
        /// <typeparam name="T">Type of the value to pass as components.</typeparam>
        /// <param name="eventHandler">Event to raise.</param>
        /// <param name="source">Source of the event.</param>
        /// <param name="value">Value relating to the event to raise</param>
        void FireEventPostUpdate<T>(EventHandler<T> eventHandler, object source, T value);

        /// <summary>
        /// Runs an event after an update operation has concluded.
        /// </summary>
        /// <typeparam name="TArgs">Type of the argument (delegated pattern).</typeparam>
        /// <param name="eventHandler">Event to raise.</param>
        /// <param name="args">Value relating to the event to raise</param>
        void FireEventPostUpdate<TArgs>(EventListener<TArgs> eventHandler, TArgs args);

        /// <summary>
        /// Runs an event after an update operation has concluded.
        /// </summary>
        /// <typeparam name="TArgs">Type of the argument (delegated pattern).</typeparam>
        /// <typeparam name="TSource">Type of the source (delegated pattern).</typeparam>
        /// <param name="eventHandler">Event to raise.</param>
        /// <param name="source">The object that raised the event.</param>
        /// <param name="value">Value relating to the event to raise</param>
        void FireEventPostUpdate<TArgs, TSource>(EventListener<TArgs, TSource> eventHandler, TSource source, TArgs value);
    }

    /// <summary>
    /// Generic context object for update. It will be used internally just to see whether we need to raise complete/incomplete events.
    /// </summary>
    public interface IUpdateContext<out T> : IUpdateContext
    where T : IUpdateContext<T>
    {
        /// <summary>
        /// Initiate an event that may be consumed by an observer invoking an update operation.
        /// The event is queued and is post-updated (raised) at the conclusion of an update operation.
        /// </summary>
        /// <param name="eventHandler">The event to initiate.</param>
        void FireEvent(InternalUpdateEvent<T> eventHandler);

        /// <summary>
        /// Initiate an event that may be consumed by an observer invoking an update operation. 
        /// The event is queued and is post-updated (raised) at the conclusion of an update operation.
        /// </summary>
        /// <typeparam name="TEventArgs">The type of argument associated with the event.</typeparam>
        /// <param name="eventHandler">The event to initiate.</param>
        /// <param name="value">The argument to accompany the initiated event.</param>
        void FireEvent<TEventArgs>(InternalUpdateEvent<T, TEventArgs> eventHandler, TEventArgs value);
    }

    /// <summary>
    /// Represents a handler for an event raised within an update operation
    /// </summary>
    /// <param name="context">The <see cref="IUpdateContext"/> for the relevant update operation.</param>
    /// <typeparam name="T">Type of <see cref="IUpdateContext"/>.</typeparam>
    public delegate void InternalUpdateEvent<in T>(T context)
        where T : IUpdateContext<T>;

    /// <summary>
    /// Represents a handler for an event raised within an update operation that also passes an event argument.
    /// </summary>
    /// <param name="context">The <see cref="IUpdateContext"/> for the relevant update operation.</param>
    /// <param name="args">The event argument</param>
    /// <typeparam name="T">Type of <see cref="IUpdateContext"/>.</typeparam>
    public delegate void InternalUpdateEvent<in T, in TEventArgs>(T context, TEventArgs args)
        where T : IUpdateContext<T>;
}
