/*
 * Hands out the converter that turns an involved person, an involved vehicle or an incident into a
 * master record. Overload resolution picks by the argument's static type, and each kind delegates
 * creation to its own injected parameterized factory, which receives the source object.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

/// <inheritdoc />
public class CadMasterEntityConverterFactory(
    IParameterizedFactory<PersonCadMasterEntityConverter, ICadIncidentInvolvedPerson> personConverterFactory,
    IParameterizedFactory<VehicleCadMasterEntityConverter, ICadIncidentInvolvedVehicle> vehicleConverterFactory,
    IParameterizedFactory<IncidentCadMasterEntityConverter, ICadIncident> incidentConverterFactory
)
    : ICadMasterEntityConverterFactory
{
    /// <summary>
    /// The person and vehicle factories are kept under the general converter result type, while the
    /// incident factory keeps its concrete one. Each GetConverter still returns the converter as
    /// ICadMasterEntityConverter.
    /// </summary>
    private readonly IParameterizedFactory<ICadMasterEntityConverter, ICadIncidentInvolvedPerson> _personConverterFactory = personConverterFactory;
    private readonly IParameterizedFactory<ICadMasterEntityConverter, ICadIncidentInvolvedVehicle> _vehicleConverterFactory = vehicleConverterFactory;
    private readonly IParameterizedFactory<IncidentCadMasterEntityConverter, ICadIncident> _incidentConverterFactory = incidentConverterFactory;

    /// <inheritdoc />
    public ICadMasterEntityConverter GetConverter(ICadIncidentInvolvedPerson person)
    {
        return _personConverterFactory.Create(person);
    }

    /// <inheritdoc />
    public ICadMasterEntityConverter GetConverter(ICadIncidentInvolvedVehicle vehicle)
    {
        return _vehicleConverterFactory.Create(vehicle);
    }

    /// <inheritdoc />
    public ICadMasterEntityConverter GetConverter(ICadIncident incident)
    {
        return _incidentConverterFactory.Create(incident);
    }
};
