/*
 * Gives one entry point for building CAD forms by forwarding each request to a dedicated factory
 * for incident details, involved vehicles, involved persons, locations and unit status. The person
 * and vehicle methods accept the app-level models and hand their DTOs to the inner factories, so
 * those factories receive gateway data rather than the wrappers. No form state is kept here; every
 * call returns whatever the inner factory builds.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services
{
    public class CadFormFactory : ICadFormFactory
    {
        private readonly ILogger<CadFormFactory> _logger;
        private readonly IIncidentFormFactoryInternal _formFactory;
        private readonly IPersonFormFactoryInternal _personFormFactory;
        private readonly IVehicleFormFactoryInternal _vehicleFormFactory;
        private readonly IAddressFormFactoryInternal _addressFormFactory;
        private readonly IUnitStatusFormFactoryInternal _unitStatusFormFactory;

        public CadFormFactory(
            ILogger<CadFormFactory> logger,
            IIncidentFormFactoryInternal formFactory,
            IPersonFormFactoryInternal personFormFactory,
            IVehicleFormFactoryInternal vehicleFormFactory,
            IAddressFormFactoryInternal addressFormFactory,
            IUnitStatusFormFactoryInternal unitStatusFormFactory)
        {
            _logger = logger;
            _formFactory = formFactory;
            _personFormFactory = personFormFactory;
            _vehicleFormFactory = vehicleFormFactory;
            _addressFormFactory = addressFormFactory;
            _unitStatusFormFactory = unitStatusFormFactory;
        }

        public ICadIncidentDetailsForm CreateEditIncidentDetailForm(ICadIncident incident)
        {
            return _formFactory.CreateEditIncidentDetailForm(incident);
        }

        /// <summary>
        /// The vehicle argument is optional. When it is null, the null-conditional skips GetDto and
        /// passes null to the vehicle factory.
        /// </summary>
        public ICadInvolvedVehicleForm CreateVehicleForm(ICadIncident incident, ICadIncidentInvolvedVehicle vehicle = null)
        {
            return _vehicleFormFactory.CreateVehicleForm(incident, vehicle?.GetDto());
        }

        /// <summary>
        /// As with vehicles, a null person skips GetDto and reaches the person factory as null.
        /// </summary>
        public ICadInvolvedPersonForm CreatePersonForm(ICadIncident incident, ICadIncidentInvolvedPerson person = null)
        {
            return _personFormFactory.CreatePersonForm(incident, person?.GetDto());
        }

        /// <summary>
        /// Location editing is served by the address factory, which receives the whole incident.
        /// </summary>
        public ICadIncidentAddressForm CreateEditLocationForm(ICadIncident incident)
        {
            return _addressFormFactory.CreateAddressForm(incident);
        }

        /// <summary>
        /// updateInfo defaults to null and is forwarded unchanged to the unit status factory.
        /// </summary>
        public ICadUnitStatusForm CreateUnitStatusForm(UnitStatusUpdate updateInfo = null)
        {
            return _unitStatusFormFactory.CreateUnitStatusForm(updateInfo);
        }
    }
}
