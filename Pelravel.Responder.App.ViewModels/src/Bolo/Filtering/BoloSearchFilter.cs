/*
 * Holds the text and status criteria for the BOLO list. Any real change rebuilds the immutable
 * Filter and calls back the owner. Choosing a status option sets Status, which then re-marks all
 * options so exactly the matching one is selected.
 */
using System.Runtime.CompilerServices;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.ViewModels.Bolo.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Bolo.Filtering;

public class BoloSearchFilter : BaseViewModel, IBoloSearchFilter, IDestructible
{
    private Action _updateAction;
    private string? _searchText;
    private BoloStatus? _status;

    public BoloSearchFilter(Action updateAction)
    {
        Filter = BoloFilter.Empty;
        _updateAction = updateAction;

        // "All" maps to a null status and starts selected, matching the initial null _status.
        Statuses =
        [
            new BoloFilterSelectable<BoloStatus?>(Resources.Bolo_FilterAll, null, v => Status = v, true),
            new BoloFilterSelectable<BoloStatus?>(Resources.Bolo_FilterActive, BoloStatus.Active, v => Status = v, false),
            new BoloFilterSelectable<BoloStatus?>(Resources.Bolo_FilterClosed, BoloStatus.Closed, v => Status = v, false),
        ];
    }

    public string? SearchText
    {
        get => _searchText;
        set => SetAndFilter(ref _searchText, value);
    }

    public List<BoloFilterSelectable<BoloStatus?>> Statuses { get; }

    public BoloStatus? Status
    {
        get => _status;
        set
        {
            // The sync uses UpdateIsSelectedWithoutRaise, so it does not call back into this
            // setter.
            if (SetAndFilter(ref _status, value))
            {
                Statuses.ForEach(x => x.UpdateIsSelectedIfValuesMatch(value));
            }
        }
    }

    public BoloFilter Filter { get; private set; }

    /// <summary>
    /// Only an actual change rebuilds Filter and notifies, so setting the same text or status twice
    /// triggers no update.
    /// </summary>
    protected bool SetAndFilter<T>(ref T storage, T value, [CallerMemberName] string? propertyName = null)
    {
        var result = SetProperty(ref storage, value, propertyName);

        if (result)
        {
            Filter = new BoloFilter(SearchText, Status);
            _updateAction?.Invoke();
        }

        return result;
    }

    public void Destroy()
    {
        // Clearing the callback means later property changes no longer reach the owner.
        _updateAction = null;
    }
}
