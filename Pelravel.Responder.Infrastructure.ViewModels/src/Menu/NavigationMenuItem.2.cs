/*
 * Generic navigation menu item that navigates the region named MainRegion to view model type T
 * inside a MenuNavigation user-action logging scope. It matches itself to a type only when that
 * type is exactly T.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
    public abstract class NavigationMenuItem<T> : NavigationMenuItem where T: IViewModel
    {
        private readonly INavigationService _navigationService;

        protected NavigationMenuItem(ILogger logger, string label, string icon, INavigationService navigationService)
            : base(logger, label, icon)
        {
            _navigationService = navigationService;
        }

        public override void Navigate()
        {
            // The scope covers both the log entry and the call to NavigateAsync.
            using (BeginUserActionScope(UserAction.MenuNavigation))
            {
                _logger.LogInformation("User pressed navigation menu item {type}", typeof(T).Name);
                _navigationService.NavigateAsync<T>("MainRegion");
            }
        }

        public override bool IsNavigationType(Type type)
        {
            // Exact type match: base or derived types of T do not match.
            return typeof(T) == type;
        }
    }
}
