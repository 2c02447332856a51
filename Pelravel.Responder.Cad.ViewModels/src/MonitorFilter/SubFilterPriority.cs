/*
 * Incident sub filter with one toggle per distinct priority from the provisioning service. The
 * toggles are rebuilt whenever that service raises StateChanged. Every toggle change, select-all
 * and clear funnel into the private RaiseFilterChanged. That method regenerates DisplayValue,
 * raises an incident-only FilterChanged and refreshes both commands. An incident is shown only if
 * its priority has a selected toggle.
 */
namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter;

using Infrastructure.Util.Extensions;
using Infrastructure.Util.Text;
using Infrastructure.ViewModels.Context;
using Infrastructure.ViewModels.MvvmSupport.Command;
using Services.Models.Incident;
using Services.Services;

public class SubFilterPriority : BaseCadMonitorFilter, ICadMonitorSubFilter, IFilterIncidents
{
    private Dictionary<string, SubFilterToggle> _priorityFilters;

    private readonly IUiContext _context;
    private readonly ICadProvisioningService _provisioningService;
    private ActionCommand _selectAllCommand;
    private ActionCommand _clearCommand;
    private string _displayValue;

    public SubFilterPriority(IUiContext context, ICadProvisioningService provisioningService)
    {
        // Must exist before ResetFilters runs in the constructor, because DestroyFilters
        // enumerates and clears the current dictionary.
        _priorityFilters = new Dictionary<string, SubFilterToggle>();
        _context = context;
        _provisioningService = provisioningService;

        // Detached in Destroy; without that, the service would keep this filter alive and keep
        // rebuilding it.
        _provisioningService.StateChanged += ProvisioningServiceOnStateChanged;

        ResetFilters();
    }

    public Dictionary<string, SubFilterToggle> PriorityFilters
    {
        get => _priorityFilters;

        private set => SetProperty(ref _priorityFilters, value);
    }

    public string DisplayValue
    {
        get => _displayValue;

        private set => SetProperty(ref _displayValue, value);
    }

    public ActionCommand SelectAllCommand => _selectAllCommand ??= new ActionCommand(SelectAll, CanSelectAll);

    public ActionCommand ClearCommand => _clearCommand ??= new ActionCommand(Clear, CanClearAll);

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
    /// Sets every toggle without letting each one raise, then raises once, so listeners get a
    /// single notification instead of one per priority.
    /// </summary>
    private void UpdateFiltersSelectedValue(bool selected)
    {
        PriorityFilters.Values.ForEach(filter =>
        {
            filter.UpdateSelectedWithoutRaise(selected);
        });

        RaiseFilterChanged();
    }

    private bool IsPrioritySelected(string priority)
    {
        // The null check comes first, because ContainsKey throws on a null key.
        return priority != null && PriorityFilters.ContainsKey(priority) && PriorityFilters[priority].IsSelected;
    }

    private Dictionary<string, SubFilterToggle> CreateFilters(IReadOnlyList<string> values)
    {
        // Priorities are sorted before the dictionary is built. ToDictionary throws on duplicate
        // values, so the list must be distinct. A null list yields an empty dictionary.
        return values?
            .Order()
            .ToDictionary(x => x, CreatePriorityFilter) ?? new Dictionary<string, SubFilterToggle>();
    }

    private SubFilterToggle CreatePriorityFilter(string value)
    {
        var filter = new SubFilterToggle(value);
        filter.FilterChanged += PriorityFilterOnFilterChanged;

        return filter;
    }

    private void DestroySubFilter(SubFilterToggle priorityFilter)
    {
        priorityFilter.FilterChanged -= PriorityFilterOnFilterChanged;
        priorityFilter.Destroy();
    }

    private void PriorityFilterOnFilterChanged(object sender, CadMonitorFilterEventArgs e)
    {
        RaiseFilterChanged();
    }

    private void RaiseFilterChanged()
    {
        GenerateDisplayValue();
        RaiseFilterChanged(this);

        ClearCommand.RaiseCanExecuteChanged();
        SelectAllCommand.RaiseCanExecuteChanged();
    }

    private void GenerateDisplayValue()
    {
        var selected = PriorityFilters.Values
            .Where(x => x.IsSelected)
            .Select(x => x.Label)
            .ToList();

        // With 0 of 3 selected the text is the None resource, with 3 of 3 it is the All resource,
        // and with 2 of 3 it is the two labels joined by ", ". With no priorities at all, the None
        // branch wins.
        if (selected.Count == 0)
        {
            DisplayValue = Properties.Resources.Cad_MonitorFilterPriorityNone;
        }
        else if (selected.Count == PriorityFilters.Count)
        {
            DisplayValue = Properties.Resources.Cad_MonitorFilterPriorityAll;
        }
        else
        {
            DisplayValue = TextUtil.ConcatenateWithSeparator(selected, ", ");
        }
    }

    public bool ShowIncident(ICadIncident incident)
    {
        // No provisioned priorities means every incident is hidden.
        return PriorityFilters.Count != 0 && IsPrioritySelected(incident.Priority.Value);
    }

    private void ProvisioningServiceOnStateChanged(object sender, EventArgs eventArgs)
    {
        // The rebuild is handed to the context's dispatch service instead of running inside the
        // service's event handler.
        _context.DispatchService.InvokeAsync(ResetFilters);
    }

    /// <summary>
    /// Old toggles are unsubscribed and destroyed before replacement. The new toggles default to
    /// selected, so any earlier selection is lost whenever provisioning changes.
    /// </summary>
    private void ResetFilters()
    {
        DestroyFilters();

        var priorities = _provisioningService.Provisioning?.GetDistinctPriorities();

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
