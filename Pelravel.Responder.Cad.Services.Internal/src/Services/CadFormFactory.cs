/*
 * Hands out each kind of CAD incident and unit form by passing the request to a specialised
 * internal factory for that kind. Person and vehicle requests arrive as incident entities and are
 * reduced to their DTOs before the hand-off. The other requests are forwarded unchanged. No state
 * is kept between calls beyond the injected factories, so the methods can be called in any order.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public class CadFormFactory : ICadFormFactory
{
    private readonly ILogger<CadFormFactory> _logger;
    /// <summary>
    /// Builds the incident detail edit form from the incident as given.
    /// </summary>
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
    /// The vehicle is optional: when it is omitted or null, the null-conditional yields a null DTO,
    /// and that null is passed to the vehicle factory as is. Otherwise only the DTO taken from the
    /// vehicle is handed on, never the incident entity wrapper.
    /// </summary>
    public ICadInvolvedVehicleForm CreateVehicleForm(ICadIncident incident, ICadIncidentInvolvedVehicle vehicle = null)
    {
        InvolvedVehicleDTO involvedVehicleDto = vehicle?.GetDto();

        return _vehicleFormFactory.CreateVehicleForm(incident, involvedVehicleDto);
    }

    /// <summary>
    /// Follows the same rule as the vehicle form: a missing person becomes a null DTO, and a
    /// present one is reduced to its DTO before the person factory sees it.
    /// </summary>
    public ICadInvolvedPersonForm CreatePersonForm(ICadIncident incident, ICadIncidentInvolvedPerson person = null)
    {
        PersonDTO personDto = person?.GetDto();

        return _personFormFactory.CreatePersonForm(incident, personDto);
    }

    /// <summary>
    /// Location editing is served by the address factory, which receives only the incident.
    /// </summary>
    public ICadIncidentAddressForm CreateEditLocationForm(ICadIncident incident)
    {
        return _addressFormFactory.CreateAddressForm(incident);
    }

    /// <summary>
    /// updateInfo defaults to null and is forwarded unchanged, so the unit status factory decides
    /// what a form without update data looks like.
    /// </summary>
    public ICadUnitStatusForm CreateUnitStatusForm(UnitStatusUpdate updateInfo = null)
    {
        return _unitStatusFormFactory.CreateUnitStatusForm(updateInfo);
    }
}
