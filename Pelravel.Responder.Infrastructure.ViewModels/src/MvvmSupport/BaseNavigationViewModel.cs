/*
 * Base for view models that are navigated to in a region. OnNavigatedTo keeps the region, so
 * GoBackCommand, NavigationContext and Region follow the region the view model was shown in last.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public abstract class BaseNavigationViewModel : BaseLoggingViewModel, INavigationAware, IDestructible
{
    private IRegion _region;
    private LoggingActionCommand _goBackCommand;

    protected BaseNavigationViewModel(ILogger logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    public IRegion Region => _region;

    /// <summary>
    /// A new context is built on every read, wrapping whichever region is current at that moment.
    /// </summary>
    public INavigationContext NavigationContext => new NavigationContext(Region);

    /// <summary>
    /// Created on first access and then cached; CanGoBack is passed as the can-execute check, so it
    /// is evaluated again on each query.
    /// </summary>
    public LoggingActionCommand GoBackCommand => _goBackCommand ??= CreateCommand(UserAction.GoBack, GoBack, CanGoBack);

    /// <summary>
    /// False before the first OnNavigatedTo, because Region is still null and the property pattern
    /// does not match null.
    /// </summary>
    protected virtual bool CanGoBack() => Region is { CanGoBack: true };

    protected virtual void GoBack() => Region.GoBack();

    public virtual bool IsNavigationTransient(IRegion region) => false;

    public virtual bool IsNavigationTarget(IRegion region, NavigationParameters p) => true;

    public virtual void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        _region = region;
        // Raised after the region is stored, so bound controls query CanGoBack again against the
        // region just entered.
        GoBackCommand.RaiseCanExecuteChanged();
    }

    public virtual void OnNavigatingFrom(IRegion region)
    {
    }

    /// <summary>
    /// Empty by default; RetainingRegion calls it when it removes or clears this view model.
    /// </summary>
    public virtual void Destroy()
    {
    }
}
