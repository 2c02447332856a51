/*
 * Top-level monitor filter that aggregates the injected sub filters. It subscribes to each sub
 * filter's FilterChanged in the constructor and re-raises the event with the sub filter's flags.
 * It also refreshes whether Reset can run. ShowIncident and ShowUnit ask every sub filter of the
 * matching interface, and an item is shown only if all of them accept it. Destroy unsubscribes
 * from and destroys every sub filter.
 */
namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter;

using System.Linq;
using Infrastructure.ViewModels.Context;
using Infrastructure.ViewModels.MvvmSupport;
using Infrastructure.ViewModels.MvvmSupport.Command;
using Monitor;
using Services.Models.Incident;
using Services.Models.Unit;

public class CadMonitorFilterViewModel : BaseCadMonitorFilter, IFilterIncidents, IFilterUnits, ITabDetail
{
    private readonly IUiContext _uiContext;

    private ActionCommand _closeDetailsCommand;
    private ActionCommand _showDetailsCommand;
    private ActionCommand _resetFilterCommand;
    private int? _incidentCount;
    private int? _unitCount;

    public CadMonitorFilterViewModel(IEnumerable<ICadMonitorSubFilter> filters, IUiContext uiContext)
    {
        _uiContext = uiContext;
        // Copied into a list once, so the set of sub filters is fixed for the lifetime of this
        // view model.
        Filters = filters.ToList();

        Filters.ForEach(InitSubFilter);
    }

    public int? IncidentCount
    {
        get => _incidentCount;
        set => SetProperty(ref _incidentCount, value);
    }

    public int? UnitCount
    {
        get => _unitCount;
        set => SetProperty(ref _unitCount, value);
    }

    public List<ICadMonitorSubFilter> Filters { get; }

    public ActionCommand CloseDetailsCommand => _closeDetailsCommand ??= new ActionCommand(CloseDetails);

    public ActionCommand ShowDetailsCommand => _showDetailsCommand ??= new ActionCommand(ShowDetails);

    /// <summary>
    /// Enabled only while at least one sub filter reports a modified state; OnSubFilterChanged
    /// re-evaluates this after each change.
    /// </summary>
    public ActionCommand ResetFilterCommand => _resetFilterCommand ??= new ActionCommand(ResetFilter, IsMonitorModified);

    private bool IsMonitorModified()
    {
        return Filters.Any(x => x.IsFilterModified());
    }

    private void CloseDetails()
    {
        _uiContext.Messenger.Publish(CloseTabDetailMessage.CloseTab(this));
    }

    private void ShowDetails()
    {
        _uiContext.Messenger.Publish(OpenTabDetailMessage.OpenTab(this));
    }

    private void ResetFilter()
    {
        Filters.ForEach(x => x.ResetFilter());
    }

    private void InitSubFilter(ICadMonitorSubFilter subFilter)
    {
        subFilter.FilterChanged += OnSubFilterChanged;
    }

    private void DestroySubFilter(ICadMonitorSubFilter subFilter)
    {
        subFilter.FilterChanged -= OnSubFilterChanged;
        subFilter.Destroy();
    }

    private void OnSubFilterChanged(object sender, CadMonitorFilterEventArgs e)
    {
        // Uses the bool overload to pass the sub filter's flags through unchanged. Raising with
        // this object would set both flags, because this class implements both filter interfaces.
        RaiseFilterChanged(e.AffectsUnits, e.AffectsIncidents);
        ResetFilterCommand.RaiseCanExecuteChanged();
    }

    public override void Destroy()
    {
        base.Destroy();

        Filters.ForEach(DestroySubFilter);
    }

    public bool ShowIncident(ICadIncident incident)
    {
        // AND across sub filters: one rejecting filter hides the incident. With no incident sub
        // filters, All returns true and every incident is shown.
        return Filters.OfType<IFilterIncidents>().All(x => x.ShowIncident(incident));
    }

    public bool ShowUnit(ICadUnit unit)
    {
        return Filters.OfType<IFilterUnits>().All(x => x.ShowUnit(unit));
    }
}
