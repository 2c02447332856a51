/*
 * Base for the monitor filters: raises FilterChanged with flags derived from which filter
 * interfaces an object implements, and lets subclasses set a property and announce the change in
 * one call.
 */
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

public abstract class BaseCadMonitorFilter(ILogger<BaseCadMonitorFilter> logger, IUiContext uiContext)
    : BaseLoggingViewModel(logger, uiContext), IDestructible
{
    public event EventHandler<CadMonitorFilterEventArgs>? FilterChanged;

    /// <summary>
    /// Raises FilterChanged only when SetProperty reports that the value actually changed; the
    /// flags come from this object's type.
    /// </summary>
    protected bool SetFilterProperty<T>(
        ref T storage,
        T value,
        [CallerMemberName] string? propertyName = null
    )
    {
        if (SetProperty(ref storage, value, propertyName))
        {
            RaiseFilterChanged(this);
            return true;
        }

        return false;
    }

    /// <summary>
    /// For example, a SubFilterPriority implements IFilterIncidents only and yields units false,
    /// incidents true.
    /// </summary>
    protected void RaiseFilterChanged(object filter)
    {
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
