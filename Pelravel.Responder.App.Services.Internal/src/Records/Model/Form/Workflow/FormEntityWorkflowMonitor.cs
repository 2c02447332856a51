/*
 * Shares one EntityWorkflowMonitor per master entity among any number of public and internal
 * listeners, all guarded by the form's lock. A monitor is created and subscribed to on the first
 * registration for its entity. Once the last listener of both kinds is gone, it is unsubscribed
 * and dropped. Public listeners are called from the monitor's post-update StateChanged, and
 * internal listeners from InternalStateChanged along with the update context.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow;

using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Core.Configuration.Models.Shared;
using Core.DataModel.Services.Base.Form.Node;
using Core.DataModel.Services.Base.Updates;
using Core.DataModel.Services.Form.Entity;
using Infrastructure.Util.Extensions;
using Internal;

public class FormEntityWorkflowMonitor : IInternalFormEntityWorkflowMonitor
{
    private readonly IFormInternal _form;

    /// <summary>
    /// Holds a monitor for exactly those entities that have at least one listener of either kind.
    /// </summary>
    private readonly IDictionary<MasterEntity, IInternalEntityWorkflowMonitor> _entityWorkflowMonitors;
    private readonly IDictionary<MasterEntity, List<IEntityWorkflowChangeListener>> _listeners;
    private readonly IDictionary<MasterEntity, List<IInternalEntityWorkflowChangeListener>> _internalListeners;

    public FormEntityWorkflowMonitor(IFormInternal form)
    {
        _form = form;

        _entityWorkflowMonitors = new Dictionary<MasterEntity, IInternalEntityWorkflowMonitor>();
        _listeners = new Dictionary<MasterEntity, List<IEntityWorkflowChangeListener>>();
        _internalListeners = new Dictionary<MasterEntity, List<IInternalEntityWorkflowChangeListener>>();
    }

    private object Lock => _form.Lock;

    public IReadOnlyList<IEntityWorkflow> GetMonitoredEntityWorkflows(params MasterEntity[] entities)
    {
        lock (Lock)
        {
            // Entities with no registered listener have no monitor and add nothing; for example,
            // asking for A and B when only A is registered returns only A's workflows.
            return entities.Where(x => _entityWorkflowMonitors.ContainsKey(x))
                           .SelectMany(x => _entityWorkflowMonitors[x].EntityWorkflows)
                           .ToList();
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
            (entities ?? Enum.GetValues<MasterEntity>()).ForEach(x => RegisterListenerUnsafe(_internalListeners, listener, x));
        }
    }

    public void UnRegisterInternalListener(IInternalEntityWorkflowChangeListener listener,
        params MasterEntity[] entities)
    {
        lock (Lock)
        {
            (entities ?? Enum.GetValues<MasterEntity>()).ForEach(x => UnRegisterListenerUnsafe(_internalListeners, listener, x));
        }
    }

    private void RegisterListenerUnsafe<T>(IDictionary<MasterEntity, List<T>> listeners, T listener,
        MasterEntity masterEntity)
    {
        // Creates the monitor before recording the listener. The lists allow duplicates, so
        // registering the same listener twice means it is called twice and needs two
        // unregistrations.
        EnsureEntityWorkflowMonitorExistsUnsafe(masterEntity);

        if (!listeners.ContainsKey(masterEntity))
        {
            listeners[masterEntity] = new List<T>();
        }

        listeners[masterEntity].Add(listener);
    }

    public void UnRegisterListenerUnsafe<T>(IDictionary<MasterEntity, List<T>> listeners, T listener,
        MasterEntity masterEntity)
    {
        if (listeners.ContainsKey(masterEntity) && listeners[masterEntity].Contains(listener))
        {
            // List.Remove drops only the first occurrence, which undoes one earlier registration.
            listeners[masterEntity].Remove(listener);
        }

        RemoveWorkflowMonitorIfNoListenersUnsafe(masterEntity);
    }

    private void RemoveWorkflowMonitorIfNoListenersUnsafe(MasterEntity masterEntity)
    {
        bool hasListeners = HasListenerUnsafe(_listeners, masterEntity);
        bool hasInternalListeners = HasListenerUnsafe(_internalListeners, masterEntity);

        // Both dictionaries are checked. Example: with one public and one internal listener on A,
        // removing the public one keeps A's monitor; removing the internal one as well
        // unsubscribes it and removes it.
        if (!hasListeners && !hasInternalListeners && _entityWorkflowMonitors.ContainsKey(masterEntity))
        {
            IInternalEntityWorkflowMonitor monitor = _entityWorkflowMonitors[masterEntity];

            // Unsubscribing before removal stops the dropped monitor from calling back into this
            // instance.
            monitor.StateChanged -= MonitorOnStateChanged;
            monitor.InternalStateChanged -= MonitorOnInternalStateChanged;
            _entityWorkflowMonitors.Remove(masterEntity);
        }
    }

    private void EnsureEntityWorkflowMonitorExistsUnsafe(MasterEntity masterEntity)
    {
        if (!_entityWorkflowMonitors.ContainsKey(masterEntity))
        {
            // The new monitor scans the form's sections in its constructor, so its workflows
            // reflect the form as it stood at the first registration and then follow list row
            // events.
            EntityWorkflowMonitor monitor = new(_form, masterEntity);

            monitor.StateChanged += MonitorOnStateChanged;
            monitor.InternalStateChanged += MonitorOnInternalStateChanged;
            _entityWorkflowMonitors[masterEntity] = monitor;
        }
    }

    private void MonitorOnStateChanged(object sender, EventArgs e)
    {
        if (sender is IInternalEntityWorkflowMonitor monitor)
        {
            // The monitor passes itself as sender, which supplies the entity. Listeners are called
            // on a copy taken under the lock, so a listener may register or unregister during the
            // callback.
            GetListeners(_listeners, monitor.MasterEntity).ForEach(x => x.OnEntityWorkflowChanged(monitor.MasterEntity));
        }
    }

    private void MonitorOnInternalStateChanged(IFormUpdateContext context, MasterEntity masterEntity)
    {
        if (_internalListeners.ContainsKey(masterEntity))
        {
            GetListeners(_internalListeners, masterEntity)
                .ForEach(x => x.OnEntityWorkflowChanged(masterEntity, context));
        }
    }


    private List<T> GetListeners<T>(IDictionary<MasterEntity, List<T>> lookup, MasterEntity masterEntity)
    {
        // Returns a copy, or an empty list for an unknown entity, so callers never iterate the
        // live list. The lock is re-entrant, so calling this from a thread that already holds it
        // does not block.
        lock (Lock)
        {
            return lookup.ContainsKey(masterEntity) && lookup[masterEntity] != null
                ? lookup[masterEntity].ToList()
                : new List<T>();
        }
    }

    private bool HasListenerUnsafe<T>(IDictionary<MasterEntity, List<T>> lookup, MasterEntity masterEntity)
    {
        // A key whose list has been emptied by unregistrations counts as having no listeners.
        return lookup.ContainsKey(masterEntity) && lookup[masterEntity] != null && lookup[masterEntity].Count > 0;
    }
}
