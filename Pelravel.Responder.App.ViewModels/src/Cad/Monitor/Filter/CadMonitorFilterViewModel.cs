/*
 * Combines a free-text search with a set of injected sub-filters into one incident and unit filter
 * for the monitor. Sub-filter FilterChanged events and search text changes feed this object's own
 * FilterChanged, and the units and incidents flags pass through unchanged. Each sub-filter change
 * also refreshes whether reset is allowed. An incident or unit is shown only when it matches the
 * search text and every sub-filter that filters that kind accepts it. Destroy must be called to
 * detach from the sub-filters and the search filter.
 */
using Microsoft.Extensions.Logging;
using System.Windows.Input;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

public class CadMonitorFilterViewModel : BaseCadMonitorFilter, IFilterIncidents, IFilterUnits, ITabDetail
{
    private ActionCommandBase? _closeDetailsCommand;
    private int? _incidentCount;
    private ActionCommandBase? _resetFilterCommand;
    private ActionCommandBase? _showDetailsCommand;

    private int? _unitCount;

    public CadMonitorFilterViewModel(
        ILogger<CadMonitorFilterViewModel> logger,
        IEnumerable<ICadMonitorSubFilter> filters,
        IUiContext uiContext
    ) : base(logger, uiContext)
    {
        // The search filter calls back synchronously on every text change; the callback is dropped
        // when SearchFilter.Destroy runs.
        SearchFilter = new CadMonitorSearchFilter(OnSearchTextChanged);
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
    public CadMonitorSearchFilter SearchFilter { get; }
    public ICommand CloseDetailsCommand => _closeDetailsCommand ??= CreateCommand(UserAction.FilterCloseDetails, CloseDetails);
    public ICommand ShowDetailsCommand => _showDetailsCommand ??= CreateCommand(UserAction.FilterShowDetails, ShowDetails);

    /// <summary>
    /// Enabled only while some sub-filter reports a modification; OnSubFilterChanged re-queries
    /// this after each change.
    /// </summary>
    public ICommand ResetFilterCommand => _resetFilterCommand ??= CreateCommand(UserAction.FilterResetTabDetails, ResetFilter, IsMonitorModified);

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

    /// <summary>
    /// The flags pass through as the sub-filter set them, so a priority change, for example,
    /// reports incidents only.
    /// </summary>
    private void OnSubFilterChanged(object? sender, CadMonitorFilterEventArgs e)
    {
        RaiseFilterChanged(e.AffectsUnits, e.AffectsIncidents);

        _resetFilterCommand?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Search text applies to both lists, so both flags are set.
    /// </summary>
    private void OnSearchTextChanged()
    {
        RaiseFilterChanged(true, true);
    }

    /// <summary>
    /// Blank or whitespace-only search text matches everything; sub-filters that do not implement
    /// IFilterIncidents are skipped, and with none left All returns true.
    /// </summary>
    public bool ShowIncident(ICadIncident incident)
    {
        return ((string.IsNullOrWhiteSpace(SearchFilter.SearchText) || incident.ContainsText(SearchFilter.SearchText)) &&
                Filters.OfType<IFilterIncidents>().All(x => x.ShowIncident(incident)));
    }

    public bool ShowUnit(ICadUnit unit)
    {
        return ((string.IsNullOrWhiteSpace(SearchFilter.SearchText) || unit.ContainsText(SearchFilter.SearchText)) &&
                Filters.OfType<IFilterUnits>().All(x => x.ShowUnit(unit)));
    }

    public override void Destroy()
    {
        base.Destroy();
        Filters.ForEach(DestroySubFilter);
        SearchFilter.Destroy();
    }
}
