/*
 * Collects what changed during one form update: whether a state change happened and which entity
 * bindings were touched. Each Record method also calls the base RecordChange. Every read and write
 * goes through the inherited Lock.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure;

public class FormUpdateContext : BaseUpdateContext<IFormUpdateContext>, IFormUpdateContext
{
    private bool _isStateChange = false;
    private ISet<IBinding> _entityChanges = new HashSet<IBinding>();

    public bool IsStateChange
    {
        get
        {
            lock (Lock)
            {
                return _isStateChange;
            }
        }
    }

    public void RecordStateChange()
    {
        lock (Lock)
        {
            RecordChange();
            _isStateChange = true;
        }
    }

    public ISet<IBinding> EntityChanges
    {
        get
        {
            lock (Lock)
            {
                // The lock covers only reading the field. The caller receives the same set
                // instance that RecordEntityChange later adds to.
                return _entityChanges;
            }
        }
    }

    public void RecordEntityChange(IBinding entityBinding)
    {
        lock (Lock)
        {
            RecordChange();
            // Because the set is a HashSet, recording the same binding twice keeps one entry, yet
            // RecordChange still runs on each call.
            _entityChanges.Add(entityBinding);
        }
    }

    public override void FireEvent(InternalUpdateEvent<IFormUpdateContext> eventHandler)
    {
        eventHandler?.Invoke(this);
    }

    public override void FireEvent<TEventArgs>(InternalUpdateEvent<IFormUpdateContext, TEventArgs> eventHandler, TEventArgs value)
    {
        eventHandler?.Invoke(this, value);
    }
}
