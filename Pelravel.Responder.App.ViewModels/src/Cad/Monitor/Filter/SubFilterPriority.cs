/*
 * Builds one selectable toggle per priority found in the provisioning data and shows an incident
 * only when its priority is selected. The toggles are rebuilt from scratch whenever the
 * provisioning service changes state, which drops earlier selections because new toggles start
 * selected. Every change, whether from a single toggle, select all or clear, goes through one
 * private RaiseFilterChanged. That method refreshes the DisplayValue summary, reports an
 * incidents-only change and updates both commands. Old toggles are detached before they are
 * replaced.
 */
using Microsoft.Extensions.Logging;
using System.Windows.Input;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

public class SubFilterPriority : BaseCadMonitorFilter, ICadMonitorSubFilter, IFilterIncidents
{
    private readonly ICadProvisioningService _provisioningService;
    private ActionCommandBase? _selectAllCommand;
    private ActionCommandBase? _clearCommand;
    private string? _displayValue;

    private Dictionary<string, SubFilterToggle> _priorityFilters = new();

    public SubFilterPriority(
        ILogger<SubFilterPriority> logger,
        IUiContext uiContext,
        ICadProvisioningService provisioningService
    ) : base(logger, uiContext)
    {
        _provisioningService = provisioningService;
        _provisioningService.StateChanged += ProvisioningServiceOnStateChanged;

        // This runs before anyone can subscribe, so its FilterChanged reaches no listener, but it
        // still sets DisplayValue.
        ResetFilters();
    }

    public Dictionary<string, SubFilterToggle> PriorityFilters
    {
        get => _priorityFilters;
        private set => SetProperty(ref _priorityFilters, value);
    }

    public string? DisplayValue
    {
        get => _displayValue;
        private set => SetProperty(ref _displayValue, value);
    }
    
    public ICommand SelectAllCommand => _selectAllCommand ??= CreateCommand(UserAction.FilterSelectAllPriorities, SelectAll, CanSelectAll);
    public ICommand ClearCommand => _clearCommand ??= CreateCommand(UserAction.FilterClearAllPriorities, Clear, CanClearAll);

    public bool IsFilterModified()
    {
        return PriorityFilters.Values.Any(x => !x.IsSelected);
    }

    public void ResetFilter()
    {
        SelectAll();
    }

    private void Clear()
    {
        UpdateFiltersSelectedValue(false);
    }

    private void SelectAll()
    {
        UpdateFiltersSelectedValue(true);
    }

    private bool CanSelectAll()
    {
        return PriorityFilters.Values.Any(x => !x.IsSelected);
    }

    private bool CanClearAll()
    {
        return PriorityFilters.Values.Any(x => x.IsSelected);
    }

    /// <summary>
    /// Toggles are set without their own FilterChanged, so a bulk change produces one notification
    /// instead of one per priority.
    /// </summary>
    private void UpdateFiltersSelectedValue(bool selected)
    {
        PriorityFilters.Values.ForEach(filter =>
        {
            filter.UpdateSelectedWithoutRaise(selected);
        });

        RaiseFilterChanged();
    }

    private bool IsPrioritySelected(string? priority)
    {
        return priority != null &&
               PriorityFilters.ContainsKey(priority) &&
               PriorityFilters[priority].IsSelected;
    }

    /// <summary>
    /// Sorting keeps the toggles and the summary in a stable order; duplicate values would make
    /// ToDictionary throw.
    /// </summary>
    private Dictionary<string, SubFilterToggle> CreateFilters(IReadOnlyList<string>? values)
    {
        if (values == null) return new Dictionary<string, SubFilterToggle>();

        return values.Order().ToDictionary(
            x => x,
            CreatePriorityFilter
        );
    }

    private SubFilterToggle CreatePriorityFilter(string value)
    {
        var subFilter = new SubFilterToggle(
            _uiContext.LoggerFactory.CreateLogger<SubFilterToggle>(),
            _uiContext,
            value
        );

        subFilter.FilterChanged += PriorityFilterOnFilterChanged;

        return subFilter;
    }

    private void DestroySubFilter(SubFilterToggle priorityFilter)
    {
        priorityFilter.FilterChanged -= PriorityFilterOnFilterChanged;
        priorityFilter.Destroy();
    }

    private void PriorityFilterOnFilterChanged(object? sender, CadMonitorFilterEventArgs e)
    {
        RaiseFilterChanged();
    }

    /// <summary>
    /// The summary is regenerated first so handlers of FilterChanged read the current DisplayValue.
    /// </summary>
    private void RaiseFilterChanged()
    {
        GenerateDisplayValue();

        RaiseFilterChanged(this);
        
        _clearCommand?.RaiseCanExecuteChanged();
        _selectAllCommand?.RaiseCanExecuteChanged();
    }

    private void GenerateDisplayValue()
    {
        var selectedValues = PriorityFilters.Values
            .Where(x => x.IsSelected)
            .Select(x => x.Label)
            .ToList();

        // With no priorities at all the count is zero, so the none text wins over the all text.
        // Labels are the priority strings, so with priorities 1, 2 and 3 and only 1 and 3
        // selected, the summary is "1, 3".
        if (selectedValues.Count == 0)
        {
            DisplayValue = Resources.Cad_MonitorFilterPriorityNone;
        }
        else if (selectedValues.Count == PriorityFilters.Count)
        {
            DisplayValue = Resources.Cad_MonitorFilterPriorityAll;
        }
        else
        {
            DisplayValue = TextUtil.ConcatenateWithSeparator(
                selectedValues,
                ", "
            );
        }
    }

    /// <summary>
    /// Hides every incident when no priorities are provisioned; otherwise an incident with a null
    /// or unlisted priority is hidden too.
    /// </summary>
    public bool ShowIncident(ICadIncident incident)
    {
        if (PriorityFilters.Count <= 0)
        {
            return false;
        }

        return IsPrioritySelected(incident.Priority.Value);
    }

    private void ProvisioningServiceOnStateChanged(object? sender, EventArgs e)
    {
        // The rebuild is dispatched to the UI context, where it replaces the bound dictionary.
        _uiContext.DispatchService.InvokeAsync(ResetFilters);
    }

    private void ResetFilters()
    {
        // Old toggles are detached and destroyed first so their events no longer reach this
        // filter.
        DestroyFilters();

        var priorities = _provisioningService.Provisioning?.GetDistinctPriorities();

        // The value is a new dictionary instance, so the setter raises a property change even when
        // the priorities are the same.
        PriorityFilters = CreateFilters(priorities);

        RaiseFilterChanged();
    }

    private void DestroyFilters()
    {
        PriorityFilters.Values.ForEach(DestroySubFilter);
        PriorityFilters.Clear();
    }

    public override void Destroy()
    {
        base.Destroy();
        _provisioningService.StateChanged -= ProvisioningServiceOnStateChanged;

        DestroyFilters();
    }
}
