/*
 * Property change plumbing for view models: SetProperty stores a value only when it differs, then
 * raises PropertyChanged and any handlers registered for that property name through
 * RegisterPropertyChangeEvent. ViewModelNavigationBase builds on it for navigation targets. It
 * remembers the region it was navigated into and exposes a go-back command whose availability
 * follows that region.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport
{
    public class ViewModelBase : IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Created on the first registration and set back to null once every list is empty; until
        /// then, empty lists stay in place.
        /// </summary>
        private Dictionary<string, List<PropertyChangedEventHandler>> _propertyChangeCollection;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RegisterPropertyChangeEvent(string propertyName, PropertyChangedEventHandler handler)
        {
            _propertyChangeCollection ??= new Dictionary<string, List<PropertyChangedEventHandler>>();

            if (!_propertyChangeCollection.ContainsKey(propertyName))
            {
                _propertyChangeCollection[propertyName] = new List<PropertyChangedEventHandler>();
            }

            // The same handler can be added more than once and is then invoked once per
            // registration.
            _propertyChangeCollection[propertyName].Add(handler);
        }

        public void RemovePropertyChangeEvent(string propertyName, PropertyChangedEventHandler handler)
        {
            if (_propertyChangeCollection != null)
            {
                if (_propertyChangeCollection.TryGetValue(propertyName, out var list))
                {
                    // Removes one registration only; unknown names or handlers are ignored.
                    list.Remove(handler);

                    if (!_propertyChangeCollection.SelectMany(x => x.Value).Any())
                    {
                        _propertyChangeCollection = null;
                    }
                }
            }
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Uses the default equality comparer for T, so reference types without overridden
            // equality compare by reference.
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (_propertyChangeCollection != null)
            {
                if (_propertyChangeCollection.TryGetValue(propertyName, out var list))
                {
                    // Iterates over a copy, so a handler may add or remove handlers while it runs;
                    // per-property handlers run before the general PropertyChanged event.
                    list.ToList().ForEach(x => x?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
                }
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public abstract class ViewModelNavigationBase : ViewModelBase, INavigationAware, IDestructible
    {
        private IRegion _region;
        private Command.ActionCommand _goBackCommand;

        public IRegion Region => _region;

        /// <summary>
        /// Created on first access and reused, so RaiseCanExecuteChanged reaches the instance the
        /// view is bound to.
        /// </summary>
        public Command.ActionCommand GoBackCommand => _goBackCommand ??= new Command.ActionCommand(GoBack, CanGoBack);

        protected virtual bool CanGoBack()
        {
            // False until OnNavigatedTo has supplied a region.
            return Region is { CanGoBack: true };
        }

        protected virtual void GoBack()
        {
            // Reached through GoBackCommand, whose CanGoBack check requires a region.
            Region.GoBack();
        }

        public virtual bool IsNavigationTransient(IRegion region)
        {
            return false;
        }

        public virtual bool IsNavigationTarget(IRegion region, Navigation.Models.NavigationParameters p)
        {
            return true;
        }

        public virtual void OnNavigatedTo(IRegion region, Navigation.Models.NavigationParameters p)
        {
            // The region is stored before the command is refreshed, so CanGoBack sees it.
            _region = region;
            GoBackCommand.RaiseCanExecuteChanged();
        }

        public virtual void OnNavigatingFrom(IRegion region)
        {
        }

        public virtual void Destroy()
        {
        }
    }
}
