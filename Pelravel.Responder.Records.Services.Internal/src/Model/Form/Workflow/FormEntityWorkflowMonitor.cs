/*
 * Hands out per-entity workflow monitors on demand for one form, and routes their change events to
 * registered listeners. Registering the first listener for an entity creates an
 * EntityWorkflowMonitor and subscribes to both of its events. When an entity has no public or
 * internal listeners left, its monitor is unsubscribed and discarded. Every public method holds
 * the form's lock. The Unsafe helpers assume that lock is already held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Internal.Generated;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow
{
    public class FormEntityWorkflowMonitor : IInternalFormEntityWorkflowMonitor
    {
        private readonly IFormInternal _form;
        /// <summary>
        /// An entry exists only while the entity has at least one listener of either kind.
        /// </summary>
        private readonly IDictionary<MasterEntity, IInternalEntityWorkflowMonitor> _entityWorkflowMonitors;
        /// <summary>
        /// Public listeners are notified after an update completes. Internal listeners are held
        /// separately and also receive the update context.
        /// </summary>
        private readonly IDictionary<MasterEntity, List<IEntityWorkflowChangeListener>> _listeners;
        private readonly IDictionary<MasterEntity, List<IInternalEntityWorkflowChangeListener>> _internalListeners;

        public FormEntityWorkflowMonitor(IFormInternal form)
        {
            _form = form;
            _entityWorkflowMonitors = new Dictionary<MasterEntity, IInternalEntityWorkflowMonitor>();
            _listeners = new Dictionary<MasterEntity, List<IEntityWorkflowChangeListener>>();
            _internalListeners = new Dictionary<MasterEntity, List<IInternalEntityWorkflowChangeListener>>();
        }

        /// <summary>
        /// This reuses the form's lock, so changes to the listener tables are serialised with other
        /// work done under the same lock.
        /// </summary>
        private object Lock => _form.Lock;

        public IReadOnlyList<IEntityWorkflow> GetMonitoredEntityWorkflows(params MasterEntity[] entities)
        {
            lock (Lock)
            {
                // Entities with no monitor, meaning no listeners, are skipped silently. The result
                // therefore covers only entities someone is listening to.
                return entities.Where(x => _entityWorkflowMonitors.ContainsKey(x))
                    .SelectMany(x => _entityWorkflowMonitors[x].EntityWorkflows).ToList();
            }
        }

        public void RegisterListener(IEntityWorkflowChangeListener listener, params MasterEntity[] entities)
        {
            lock (Lock)
            {
                entities.ForEach(x => RegisterListenerUnsafe(_listeners, listener, x));
            }
        }

        public void UnRegisterListener(IEntityWorkflowChangeListener listener, params MasterEntity[] entities)
        {
            lock (Lock)
            {
                entities.ForEach(x => UnRegisterListenerUnsafe(_listeners, listener, x));
            }
        }

        public void RegisterInternalListener(IInternalEntityWorkflowChangeListener listener, params MasterEntity[] entities)
        {
            lock (Lock)
            {
                entities.ForEach(x => RegisterListenerUnsafe(_internalListeners, listener, x));
            }
        }

        public void UnRegisterInternalListener(IInternalEntityWorkflowChangeListener listener, params MasterEntity[] entities)
        {
            lock (Lock)
            {
                entities.ForEach(x => UnRegisterListenerUnsafe(_internalListeners, listener, x));
            }
        }

        /// <summary>
        /// The monitor is created before the listener is stored. Duplicates are not checked, so a
        /// listener registered twice for an entity is notified twice.
        /// </summary>
        private void RegisterListenerUnsafe<T>(IDictionary<MasterEntity, List<T>> listeners, T listener, MasterEntity masterEntity)
        {
            EnsureEntityWorkflowMonitorExistsUnsafe(masterEntity);

            if (!listeners.ContainsKey(masterEntity))
            {
                listeners[masterEntity] = new List<T>();
            }

            listeners[masterEntity].Add(listener);
        }

        /// <summary>
        /// List.Remove drops one occurrence, so a listener registered twice needs two
        /// unregistrations. Unknown listeners or entities are ignored, but the monitor cleanup
        /// still runs.
        /// </summary>
        public void UnRegisterListenerUnsafe<T>(IDictionary<MasterEntity, List<T>> listeners, T listener, MasterEntity masterEntity)
        {
            if (listeners.ContainsKey(masterEntity) && listeners[masterEntity].Contains(listener))
            {
                listeners[masterEntity].Remove(listener);
            }

            RemoveWorkflowMonitorIfNoListenersUnsafe(masterEntity);
        }

        /// <summary>
        /// Both tables are checked. For example, a public listener A and an internal listener B on
        /// entity X keep the monitor alive after A is removed. Removing B too detaches the handlers
        /// and drops the monitor.
        /// </summary>
        private void RemoveWorkflowMonitorIfNoListenersUnsafe(MasterEntity masterEntity)
        {
            var hasListeners = HasListenerUnsafe(_listeners, masterEntity);
            var hasInternalListeners = HasListenerUnsafe(_internalListeners, masterEntity);

            if (!hasListeners && !hasInternalListeners && _entityWorkflowMonitors.ContainsKey(masterEntity))
            {
                var monitor = _entityWorkflowMonitors[masterEntity];

                // Handlers are detached before removal, so a dropped monitor no longer calls back
                // into this object.
                monitor.StateChanged -= MonitorOnStateChanged;
                monitor.InternalStateChanged -= MonitorOnInternalStateChanged;

                _entityWorkflowMonitors.Remove(masterEntity);
            }
        }

        private void EnsureEntityWorkflowMonitorExistsUnsafe(MasterEntity masterEntity)
        {
            if (!_entityWorkflowMonitors.ContainsKey(masterEntity))
            {
                var monitor = new EntityWorkflowMonitor(_form, masterEntity);

                monitor.StateChanged += MonitorOnStateChanged;
                monitor.InternalStateChanged += MonitorOnInternalStateChanged;

                _entityWorkflowMonitors[masterEntity] = monitor;
            }
        }

        private void MonitorOnStateChanged(object sender, EventArgs e)
        {
            // The sender is expected to be the monitor itself, which EntityWorkflowMonitor passes
            // as this. Any other sender is ignored.
            if (sender is IInternalEntityWorkflowMonitor monitor)
            {
                // The listeners receive a copy of the list, so they may register or unregister
                // during the callback without disturbing this enumeration.
                GetListeners(_listeners, monitor.MasterEntity).ForEach(x => { x.OnEntityWorkflowChanged(monitor.MasterEntity); });
            }
        }

        private void MonitorOnInternalStateChanged(IFormUpdateContext context, MasterEntity masterEntity)
        {
            if (_internalListeners.ContainsKey(masterEntity))
            {
                GetListeners(_internalListeners, masterEntity).ForEach(x => { x.OnEntityWorkflowChanged(masterEntity, context); });
            }
        }

        /// <summary>
        /// This takes the lock again, which is fine because C# locks are re-entrant on the same
        /// thread. It returns an empty list for unknown entities or null entries.
        /// </summary>
        private List<T> GetListeners<T>(IDictionary<MasterEntity, List<T>> lookup, MasterEntity masterEntity)
        {
            lock (Lock)
            {
                return lookup.ContainsKey(masterEntity) && lookup[masterEntity] != null ? lookup[masterEntity].ToList() : new List<T>();
            }
        }

        private bool HasListenerUnsafe<T>(IDictionary<MasterEntity, List<T>> lookup, MasterEntity masterEntity)
        {
            // An entity with an empty list counts as having no listeners, which lets the monitor
            // be removed after the last unregistration.
            return lookup.ContainsKey(masterEntity) && lookup[masterEntity] != null && lookup[masterEntity].Count > 0;
        }
    }
}
