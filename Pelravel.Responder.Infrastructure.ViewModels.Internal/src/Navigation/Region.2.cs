/*
 * A region with a back history. Each navigation is stored as a JournalEntry, and the entry being
 * left is pushed onto Journal unless the current view model is transient. GoBack pops an entry and
 * replays it. If the target has the same type as the current entry and the current view model
 * accepts the parameter, the instance is kept and only the parameters are delivered again.
 * Otherwise a new view model is built, and the departing one is notified and destroyed.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class Region : BaseRegion
{
    public Region(IServiceProvider services, string name, RegionCreationOptions options) : base(services, name, options)
    {
    }

    public override void GoBack()
    {
        if (CanGoBack)
        {
            // With AutoClearRegion set, going back empties the region instead of restoring the
            // previous entry.
            if (Options.AutoClearRegion)
            {
                ClearRegion();
            }
            else
            {
                // The popped entry is replayed without pushing the current one, so the history
                // shrinks by one step.
                NavigateJournal(Journal.Pop());
            }
        }
    }

    public override void Navigate<T>()
    {
        JournalEntry entry = new JournalEntry<T>();
        Navigate(entry);
    }

    public override void Navigate<T>(NavigationParameters param)
    {
        JournalEntry entry = new JournalEntry<T, NavigationParameters>(param);
        Navigate(entry);
    }

    private void Navigate(JournalEntry entry)
    {
        if (CurrentJournalEntry is not null && !IsTransient(Current))
        {
            Journal?.Push(CurrentJournalEntry);
        }

        NavigateJournal(entry);
    }

    private void NavigateJournal(JournalEntry entry)
    {
        try
        {
            if (!entry.TypesEqual(CurrentJournalEntry))
            {
                UpdateCurrentFromJournal(entry);
            }
            else if (IsNavigationTarget(Current, entry.Parameter))
            {
                UpdateCurrentParamsFromJournal(entry);
            }
            else
            {
                UpdateCurrentFromJournal(entry);
            }
        }
        catch (Exception ex)
        {
            // A failed navigation is logged, reported with a toast, and then undone through
            // GoBack.
            Logger.LogError(ex, "Error navigating to entry {TypeName} in region {Name}", entry.TypeName, Name);
            ToastNotificationService.ShowError(Resources.Infrastructure_NavigationError);
            GoBack();
        }
    }

    private void UpdateCurrentParamsFromJournal(JournalEntry entry)
    {
        CurrentJournalEntry = entry;
        // Passing Current as both sides re-runs OnNavigatedTo with the new parameters and raises
        // Navigated. OnCurrentChanging is not called, so the reused instance is not destroyed.
        OnCurrentChanged(Current, Current);
    }

    private void UpdateCurrentFromJournal(JournalEntry entry)
    {
        // The entry is set before Current because OnCurrentChanged reads the parameter from
        // CurrentJournalEntry.
        CurrentJournalEntry = entry;
        Current = entry.CreateViewModel(Services);
    }

    public override void ClearRegion()
    {
        ClearJournal();
        Current = null;
        CurrentJournalEntry = null;
    }

    protected override void OnCurrentChanging(IViewModel navigationFrom)
    {
        if (navigationFrom is INavigationAware from)
        {
            from.OnNavigatingFrom(this);
        }

        if (navigationFrom is IDestructible destructible)
        {
            destructible.Destroy();
        }
    }

    protected override void OnCurrentChanged(IViewModel navigationFrom, IViewModel navigationTo)
    {
        if (navigationTo is INavigationAware to)
        {
            // Entries made by Navigate<T>() have a null Parameter, so the view model receives an
            // empty set of parameters.
            NavigationParameters param = CurrentJournalEntry.Parameter as NavigationParameters ?? new NavigationParameters();
            to.OnNavigatedTo(this, param);
        }

        RaiseNavigated(new NavigationEventArgs(navigationFrom, navigationTo));
    }
}
