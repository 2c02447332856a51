/*
 * Base class for monitor filter view models. A property changed through SetFilterProperty raises
 * FilterChanged, but only when SetProperty reports an actual change. The event's two flags come
 * from which filter interfaces the runtime object implements. Destroy is an empty hook that
 * subclasses override to detach handlers.
 */
namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter;

using System.Runtime.CompilerServices;
using Infrastructure.ViewModels.MvvmSupport;

public abstract class BaseCadMonitorFilter : ViewModelBase, IDestructible
{
    public event EventHandler<CadMonitorFilterEventArgs> FilterChanged;

    protected bool SetFilterProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
    {
        if (!SetProperty(ref storage, value, propertyName))
        {
            return false;
        }

        RaiseFilterChanged(this);
        return true;
    }

    protected void RaiseFilterChanged(object filter)
    {
        // Type tests on the runtime object. A plain SubFilterToggle implements neither interface,
        // so it raises false/false, and its parent re-raises with its own flags.
        var affectsUnits = filter is IFilterUnits;
        var affectsIncidents = filter is IFilterIncidents;

        RaiseFilterChanged(affectsUnits, affectsIncidents);
    }

    protected void RaiseFilterChanged(bool affectsUnits, bool affectsIncidents)
    {
        FilterChanged?.Invoke(this, new CadMonitorFilterEventArgs(affectsUnits, affectsIncidents));
    }

    public virtual void Destroy()
    {
    }
}
