/*
 * Base for regions that hold the current view model and, when the options ask for it, a stack
 * journal. Subclasses implement GoBack, Navigate and ClearRegion and switch view models through
 * SetCurrent, which runs the changing and changed hooks and raises property notifications. Shared
 * services are resolved from the provider at construction. View models implementing
 * INavigationAware decide whether they are a navigation target or transient, and all others count
 * as neither.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

/// <summary>
///     The region abstract class serves as a base for all region implementations
/// </summary>
public abstract class BaseRegion : BaseViewModel, IRegion
{
    protected readonly IServiceProvider Services;
    protected readonly IToastNotificationService ToastNotificationService;
    protected readonly IUiDispatchService UiDispatcher;
    protected readonly ILogger Logger;
    protected readonly RegionCreationOptions Options;

    /// <summary>
    /// This is null unless RecordJournal is set, so members use null checks before touching it.
    /// </summary>
    protected readonly Stack<JournalEntry> Journal;
    protected JournalEntry CurrentJournalEntry;

    private IViewModel _current;

    protected BaseRegion(IServiceProvider services, string name, RegionCreationOptions options)
    {
        Services = services;
        ToastNotificationService = services.GetRequiredService<IToastNotificationService>();
        UiDispatcher = services.GetRequiredService<IUiDispatchService>();
        Logger = services.GetRequiredService<ILogger<BaseRegion>>();
        Options = options;

        Name = name;

        if (Options.RecordJournal)
        {
            Journal = new Stack<JournalEntry>();
        }
    }

    public string Name { get; }

    /// <summary>
    /// Without a journal this is false. With one, it is true when entries exist or when
    /// AutoClearRegion is set, even if the stack is empty.
    /// </summary>
    public virtual bool CanGoBack => Journal != null && (Journal.Any() || Options.AutoClearRegion);

    public IViewModel Current => _current;

    public event EventHandler<NavigationEventArgs> Navigated;


    /// <summary>
    /// If the new view model equals the current one, nothing happens and no hooks or events run.
    /// OnCurrentChanging runs while the old view model is still current. Null parameters become
    /// Empty, so OnCurrentChanged never receives null.
    /// </summary>
    protected void SetCurrent(IViewModel newCurrent, NavigationParameters parameters = null)
    {
        if (!Equals(_current, newCurrent))
        {
            parameters ??= NavigationParameters.Empty;
            
            var oldCurrent = _current;

            OnCurrentChanging(oldCurrent);

            _current = newCurrent;
            
            OnCurrentChanged(oldCurrent, newCurrent, parameters);
            RaisePropertyChanged(nameof(Current));
            RaisePropertyChanged(nameof(CanGoBack));
        }
    }
    

    /// <summary>
    /// This repeats GoBack while CanGoBack holds. It ends only once a subclass's GoBack makes
    /// CanGoBack false.
    /// </summary>
    public void ResetToRoot()
    {
        while (CanGoBack)
        {
            GoBack();
        }
    }



    protected virtual void OnCurrentChanging(IViewModel navigationFrom)
    {
    }


    protected virtual void OnCurrentChanged(IViewModel navigationFrom, IViewModel navigationTo,
        NavigationParameters parameters)
    {
    }


    protected void RaiseNavigated(NavigationEventArgs args)
    {
        Navigated?.Invoke(this, args);
    }

    public void ClearJournal()
    {
        // The journal is checked to be on the UI thread before it changes, as navigation state is.
        UiDispatcher.AssertIsRunningOnUiThread("Ensure navigation operations are dispatched to the ui thread.");

        Journal?.Clear();
        // Emptying the journal can change CanGoBack, so bindings are told to re-read it.
        RaisePropertyChanged(nameof(CanGoBack));
    }
    
    public abstract void GoBack();
    public abstract void Navigate<T>() where T : IViewModel;
    public abstract void Navigate<T>(NavigationParameters param) where T : IViewModel;

    public abstract void ClearRegion();

    protected bool IsNavigationTarget(IViewModel viewModelBase, object parameter)
    {
        // Any parameter that is not NavigationParameters, null included, becomes a new empty
        // instance.
        var p = (parameter as NavigationParameters) ?? (new NavigationParameters());
        return IsNavigationTarget(viewModelBase, p);
    }

    protected bool IsNavigationTarget(IViewModel viewModelBase, NavigationParameters p)
    {
        if (viewModelBase is INavigationAware a)
        {
            return a.IsNavigationTarget(this, p);
        }

        // A view model that is not INavigationAware is never a target, so callers treat it as
        // needing a new navigation.
        return false;
    }

    protected bool IsTransient<T>(T viewModel) where T : IViewModel
    {
        if (viewModel is INavigationAware a)
        {
            return a.IsNavigationTransient(this);
        }

        return false;
    }
}
