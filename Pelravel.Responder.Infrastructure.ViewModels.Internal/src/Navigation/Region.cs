/*
 * Shows one view model at a time and keeps a journal of earlier entries so GoBack can rebuild
 * them. Navigate wraps the type and parameters in a journal entry. It pushes the current entry
 * unless the current view model is transient, then hands the new entry to NavigateJournal.
 * NavigateJournal either keeps the current instance or resolves a fresh one from the services. The
 * OnCurrentChanging and OnCurrentChanged overrides tell INavigationAware view models they are
 * leaving or arriving, and destroy IDestructible ones on the way out. Public entry points assert
 * they are on the UI thread.
 */
#region Using Directives

using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

#endregion

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class Region : BaseRegion
{
    #region Constructors

    public Region(IServiceProvider services, string name, RegionCreationOptions options) : base(services, name, options) { }

    #endregion

    #region IRegion Members

    public override void GoBack()
    {
        UiDispatcher.AssertIsRunningOnUiThread("Ensure navigation operations are dispatched to the ui thread.");

        if (!CanGoBack) return;

        // With AutoClearRegion set, going back empties the region instead of restoring the
        // previous journal entry.
        if (Options.AutoClearRegion)
        {
            ClearRegion();
            return;
        }

        // The current entry is not pushed here, so after going back it cannot be returned to.
        var e = Journal.Pop();
        NavigateJournal(e);
    }

    public override void Navigate<T>()
    {
        var e = new JournalEntry<T>();
        Navigate(e);
    }

    public override void Navigate<T>(NavigationParameters param)
    {
        var e = new JournalEntry<T, NavigationParameters>(param);
        Navigate(e);
    }

    #endregion

    private void Navigate(JournalEntry entry)
    {
        UiDispatcher.AssertIsRunningOnUiThread("Ensure navigation operations are dispatched to the ui thread.");

        // A transient view model is never recorded, so GoBack skips over it.
        if (CurrentJournalEntry != null && !IsTransient(Current)) Journal?.Push(CurrentJournalEntry);

        NavigateJournal(entry);
    }

    private void NavigateJournal(JournalEntry entry)
    {
        try
        {
            // A different type always gets a new view model built from the entry.
            if (!entry.TypesEqual(CurrentJournalEntry))
            {
                UpdateCurrentFromJournal(entry);
                return;
            }

            // Same type, and the current instance accepts the parameters: it is kept and only told
            // about the new parameters.
            if (IsNavigationTarget(Current, entry.Parameter))
            {
                UpdateCurrentParamsFromJournal(entry);
                return;
            }

            // Same type, but the instance declines the parameters: a fresh instance replaces it.
            UpdateCurrentFromJournal(entry);
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Error navigating to entry {TypeName} in region {Name}", entry.TypeName, Name);
            ToastNotificationService.ShowError(Resources.Infrastructure_NavigationError);
            // Falls back to the previous entry; GoBack returns at once when CanGoBack is false.
            GoBack();
        }
    }

    private void UpdateCurrentParamsFromJournal(JournalEntry entry)
    {
        CurrentJournalEntry = entry;
        // Calls OnCurrentChanged directly instead of SetCurrent, so OnCurrentChanging is skipped
        // and the kept instance is not destroyed.
        OnCurrentChanged(Current, Current, entry.Parameter as NavigationParameters);
    }

    private void UpdateCurrentFromJournal(JournalEntry entry)
    {
        // Assigned before SetCurrent because OnCurrentChanged reads CurrentJournalEntry.Parameter
        // for the arriving view model.
        CurrentJournalEntry = entry;
        SetCurrent(entry.CreateViewModel(Services), entry.Parameter as NavigationParameters);
    }

    public override void ClearRegion()
    {
        UiDispatcher.AssertIsRunningOnUiThread("Ensure navigation operations are dispatched to the ui thread.");

        // The journal goes first, then the current view model, then the entry. The
        // INavigationAware check below fails for a null view model, so the null entry is never
        // read.
        ClearJournal();
        SetCurrent(null, null);
        CurrentJournalEntry = null;
    }

    protected override void OnCurrentChanging(IViewModel navigationFrom)
    {
        if (navigationFrom is INavigationAware naFrom)
        {
            naFrom.OnNavigatingFrom(this);
        }

        // The outgoing instance is destroyed after being told it is leaving. Going back later
        // builds a new instance from the journal entry rather than reviving this one.
        if (navigationFrom is IDestructible destContext)
        {
            destContext.Destroy();
        }
    }

    protected override void OnCurrentChanged(IViewModel navigationFrom, IViewModel navigationTo, NavigationParameters parameters)
    {
        if (navigationTo is INavigationAware naTo)
        {
            // An entry with no parameter, or one that is not NavigationParameters, yields an empty
            // parameter set rather than null.
            var journalParameters = CurrentJournalEntry.Parameter as NavigationParameters ?? new NavigationParameters();
            naTo.OnNavigatedTo(this, journalParameters);
        }

        RaiseNavigated(new NavigationEventArgs(navigationFrom, navigationTo, parameters));
    }
}
