/*
 * Base for navigation regions that hold one current view model, an optional back-stack journal and
 * a Navigated event, and it leaves GoBack, Navigate and ClearRegion to subclasses. The constructor
 * resolves the toast, dispatcher and logger services from the provider. It creates the journal
 * only when the options ask for one. Subclasses change Current through the protected setter, which
 * runs the OnCurrentChanging and OnCurrentChanged hooks around the swap and then raises change
 * notifications for Current and CanGoBack. The IsNavigationTarget and IsTransient helpers defer to
 * view models that implement INavigationAware.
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

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation
{
    public abstract class BaseRegion : ViewModelBase, IRegion
    {
        protected readonly IServiceProvider Services;
        protected readonly IToastNotificationService ToastNotificationService;
        protected readonly IUiDispatchService UiDispatcher;
        protected readonly ILogger Logger;
        protected readonly RegionCreationOptions Options;
        /// <summary>
        /// Null when RecordJournal is off; every use in this class goes through a null check.
        /// </summary>
        protected readonly Stack<JournalEntry>? Journal;
        protected JournalEntry? CurrentJournalEntry;

        private IViewModel? _current;



        public abstract void GoBack();
        public abstract void Navigate<T>() where T : IViewModel;
        public abstract void Navigate<T>(NavigationParameters param) where T : IViewModel;
        public abstract void ClearRegion();


        public event EventHandler<NavigationEventArgs>? Navigated;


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
        /// False whenever no journal exists. With a journal it is true when the journal has
        /// entries, and also when it is empty if AutoClearRegion is set.
        /// </summary>
        public virtual bool CanGoBack => Journal != null && (Journal.Any() || Options.AutoClearRegion);

        public IViewModel? Current
        {
            get => _current;
            protected set
            {
                // Assigning an equal instance does nothing, so the hooks and notifications fire
                // only on a real change.
                if (!Equals(_current, value))
                {
                    var navigationFrom = _current;
                    // Runs while _current still holds the old view model; OnCurrentChanged then
                    // receives both the old and the new one.
                    OnCurrentChanging(navigationFrom);
                    _current = value;
                    OnCurrentChanged(navigationFrom, value);
                    RaisePropertyChanged();
                    // CanGoBack is raised with every change of Current, so bindings re-read it
                    // after each navigation.
                    RaisePropertyChanged(nameof(CanGoBack));
                }
            }
        }

        public void ClearJournal()
        {
            Journal?.Clear();
            // Raised even when no journal exists, in which case CanGoBack stays false.
            RaisePropertyChanged(nameof(CanGoBack));
        }

        protected virtual void OnCurrentChanging(IViewModel? navigationFrom)
        {
        }

        protected virtual void OnCurrentChanged(IViewModel? navigationFrom, IViewModel? navigationTo)
        {
        }

        protected void RaiseNavigated(NavigationEventArgs args) => Navigated?.Invoke(this, args);

        protected bool IsNavigationTarget(IViewModel viewModelBase, object parameter)
        {
            // Any parameter that is not a NavigationParameters, null included, is replaced by an
            // empty set.
            var navigationParameter = parameter as NavigationParameters ?? new NavigationParameters();
            return IsNavigationTarget(viewModelBase, navigationParameter);
        }

        protected bool IsNavigationTarget(IViewModel viewModelBase, NavigationParameters p)
        {
            // View models that don't implement INavigationAware are never targets, and IsTransient
            // treats them as not transient in the same way.
            return viewModelBase is INavigationAware aware && aware.IsNavigationTarget(this, p);
        }

        protected bool IsTransient<T>(T viewModel) where T : IViewModel
        {
            return viewModel is INavigationAware aware && aware.IsNavigationTransient(this);
        }
    }
}
