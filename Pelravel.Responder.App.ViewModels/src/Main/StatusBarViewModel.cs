/*
 * Builds the status bar from the items it is given, keeping only those that report themselves
 * available. Kept items are activated and later receive the bar's enabled state. Items left out
 * are destroyed at once. Visibility is decided once at construction, from whether any item was
 * kept.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Main
{
    public class StatusBarViewModel: ViewModelBase, ITrackIsEnabled, IDestructible
    {
        private readonly List<StatusBarItemViewModel> _statusBarItems;
        private bool _isEnabled;

        public StatusBarViewModel(IEnumerable<StatusBarItemViewModel> statusBarItems)
        {
            _isEnabled = true;
            _statusBarItems = new List<StatusBarItemViewModel>();

            // Checks availability, activates and adds each item in the order it was supplied, so
            // the shown order follows that order.
            statusBarItems.ForEach(AddOrDestroyItem);

            // Computed once, so the bar does not show or hide later if an item's availability
            // changes.
            IsVisible = _statusBarItems.Any();
        }

        public IEnumerable<StatusBarItemViewModel> Items => _statusBarItems;
        
        public bool IsVisible { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (SetProperty(ref _isEnabled, value))
                {
                    // Runs only when the value actually changed; it passes the new state to every
                    // kept item.
                    OnIsEnabledChanged();
                }
            }
        }
        
        private void OnIsEnabledChanged()
        {
            Items.ForEach(x => x.IsEnabled = IsEnabled);
        }

        private void AddOrDestroyItem(StatusBarItemViewModel item)
        {
            if (item.IsAvailable())
            {
                item.Activate();
                _statusBarItems.Add(item);
            }
            else
            {
                // An unavailable item is destroyed right away, since the bar keeps no reference to
                // it and Destroy would never reach it.
                item.Destroy();
            }
        }

        public void Destroy()
        {
            // Only kept items are destroyed here; the others were already destroyed at
            // construction.
            _statusBarItems.ForEach(x => x.Destroy());
        }
    }
}
