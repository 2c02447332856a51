/*
 * Returns the master-entity converter for an involved person or vehicle, choosing the overload by
 * argument type. Each overload asks its own parameterized factory for a converter bound to that
 * entity.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public class CadMasterEntityConverterFactory : ICadMasterEntityConverterFactory
{
    private readonly IParameterizedFactory<ICadMasterEntityConverter, ICadIncidentInvolvedPerson> _personConverterFactory;
    private readonly IParameterizedFactory<ICadMasterEntityConverter, ICadIncidentInvolvedVehicle> _vehicleConverterFactory;

    /// <summary>
    /// The concrete-type factories can be stored as factories of ICadMasterEntityConverter only
    /// because the factory interface is covariant in its product type.
    /// </summary>
    public CadMasterEntityConverterFactory(IParameterizedFactory<PersonCadMasterEntityConverter, ICadIncidentInvolvedPerson> personConverterFactory, 
        IParameterizedFactory<VehicleCadMasterEntityConverter, ICadIncidentInvolvedVehicle> vehicleConverterFactory)
    {
        _personConverterFactory = personConverterFactory;
        _vehicleConverterFactory = vehicleConverterFactory;
    }

    public ICadMasterEntityConverter GetConverter(ICadIncidentInvolvedPerson person)
    {
        // Each call asks the factory for a new converter bound to the given person.
        return _personConverterFactory.Create(person);
    }

    public ICadMasterEntityConverter GetConverter(ICadIncidentInvolvedVehicle vehicle)
    {
        return _vehicleConverterFactory.Create(vehicle);
    }
}
