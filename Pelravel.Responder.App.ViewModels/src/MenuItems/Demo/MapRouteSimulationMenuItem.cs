/*
 * A checkable demo entry that mirrors and toggles the map route simulation switch. The service
 * value is read into IsChecked on activation and written back whenever IsChecked changes.
 */
namespace Pelravel.Responder.App.ViewModels.MenuItems.Demo
{
    using Microsoft.Extensions.Logging;
    using Pelravel.Responder.App.ViewModels.Properties;
    using Pelravel.Responder.Core.Mapping.Services.Location;

    public class MapRouteSimulationMenuItem : DemoSubMenuItem
    {
        private readonly IMapRouteSimulationService _mapRouteSimulationService;

        public MapRouteSimulationMenuItem(ILogger<MapRouteSimulationMenuItem> logger, IMapRouteSimulationService mapRouteSimulationService)
            : base(logger, Resources.App_DemoRouteSim, 0)
        {
            _mapRouteSimulationService = mapRouteSimulationService;
            this.IsCheckable           = true;
        }

        public override void Activate()
        {
            // Does not call base.Activate, so it only refreshes the check state from the service.
            this.IsChecked = _mapRouteSimulationService.IsRouteSimEnabled;
        }

        protected override void OnIsCheckedChanged()
        {
            // The service is updated before the base change handling runs.
            _mapRouteSimulationService.IsRouteSimEnabled = this.IsChecked;

            base.OnIsCheckedChanged();
        }

        public override void ExecuteCommand()
        {
            // Toggling relies on OnIsCheckedChanged to push the new state to the service.
            this.IsChecked = !this.IsChecked;
        }
    }
}
