using System;
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Updates
{
    public interface IUpdateContext
    {
        /// <summary>
        /// Returns true if there were changes in this context (calls to RecordChanges).
        /// </summary>
        bool HasChanges { get; }

        /// <summary>
        /// Record something has changed in the context.
        /// </summary>
        void RecordChange();

        void RunActionPostUpdate(Action action);

        /// <summary>
        /// Once an event has been fired, another event of the same type, on the same node and within the same context is refused for a period of time.
        /// This prevent from infinite recursion in case an event fired in an event call back, in many scenari.
        /// A clone of an event with a copy makes it possible to fire the former event in this scenario.
        /// </summary>
        void FireEventPostUpdate(System.EventHandler eventHandler, object source);

        void FireEventPostUpdate<T>(System.EventHandler<T> eventHandler, object source, T value);

        /// <summary>
        /// Note that the source is the same as the event listener. Widget events reminds WPF events of things going on in the
        /// view widget (depends on what has been exposed) - this is typically not the model/state but events attached the a
        /// particle view (e.g. input box) - but it can also be used to deal with non-atomic state events changes.
        /// </summary>
        void FireEventPostUpdate<TArgs>(EventListener<TArgs> eventHandler, TArgs args);

        void FireEventPostUpdate<TArgs, TSource>(EventListener<TArgs, TSource> eventHandler, TSource source, TArgs value);
    }

    /// <summary>
    /// See non generic/better doc.
    /// </summary>
    public interface IUpdateContext<out T> : IUpdateContext where T : IUpdateContext<T>
    {
        /// <summary>
        /// See non generic/better doc.
        /// </summary>
        void FireEvent(InternalUpdateEvent<T> eventHandler);

        /// <summary>
        /// See non generic/better doc.
        /// </summary>
        void FireEvent<TEventArgs>(InternalUpdateEvent<T, TEventArgs> eventHandler, TEventArgs value);
    }

    /// <summary>
    /// Internal update event, referencing the update context (avoid direct reference to IUpdateContext).
    /// </summary>
    public delegate void InternalUpdateEvent<in T>(T context) where T : IUpdateContext<T>;

    /// <summary>
    /// Internal update event, referencing the update context (avoid direct reference to IUpdateContext).
    /// This is the same as InternalUpdateEvent with a value to pass to the event listener.
    /// </summary>
    public delegate void InternalUpdateEvent<in T, in TEventArgs>(T context, TEventArgs args) where T : IUpdateContext<T>;
}
