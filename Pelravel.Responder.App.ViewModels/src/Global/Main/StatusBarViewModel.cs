/*
 * Builds the status bar from the injected items. Items that report themselves available are
 * activated and kept; the rest are destroyed. Items are handled in ascending Index order, so the
 * kept list is already in display order. IsVisible is fixed at construction and is true only if at
 * least one item was kept. IsEnabled changes are pushed to every kept item.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Global.Main
{
  public class StatusBarViewModel : BaseViewModel, ITrackIsEnabled, IDestructible
  {
    private readonly List<StatusBarItemViewModel> _statusBarItems;
    private bool _isEnabled;

    public StatusBarViewModel(IEnumerable<StatusBarItemViewModel> statusBarItems)
    {
      // Set on the field, not through the property, so no value is pushed to the items at
      // construction.
      _isEnabled = true;
      _statusBarItems = new List<StatusBarItemViewModel>();

      statusBarItems.OrderBy(x => x.Index).ForEach(AddOrDestroyItem);

      // Computed once; it does not change after Destroy empties the list.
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
          OnIsEnabledChanged();
        }
      }
    }

    private void OnIsEnabledChanged()
    {
      // Reaches only the kept items. Items that were destroyed in the constructor are never
      // touched again.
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
        // Unavailable items are destroyed right away because this class never stores them, and no
        // one else would release them.
        item.Destroy();
      }
    }

    public void Destroy()
    {
      // Destroys and then clears, so a second call finds an empty list and does nothing.
      _statusBarItems.ForEach(x => x.Destroy());
      _statusBarItems.Clear();
    }
  }
}
