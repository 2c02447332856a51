/*
 * Converts an incident-involved person into Person master-entity data by saving name, birth date,
 * gender and driver-license fields under fixed names.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;

public class PersonCadMasterEntityConverter : BaseCadMasterEntityConverter<ICadIncidentInvolvedPerson>
{
    public PersonCadMasterEntityConverter(IJsonPathUtils jsonPathUtils, ISpecService specService) : base(jsonPathUtils, specService, MasterEntity.Person)
    {
    }

    protected override void Serialize(ICadIncidentInvolvedPerson person, CadMasterEntitySaver saver)
    {
        // These names must match property names in the Person entity spec, because the saver skips
        // any name the spec lacks.
        saver.Save("lastName", person.LastName);
        saver.Save("firstName", person.FirstName);
        saver.Save("dateOfBirth", person.DateOfBirth);
        saver.Save("genderKey", person.Gender);
        saver.Save("driverLicenseNumber", person.DriverLicenseNumber);
        saver.Save("driverLicenseStateKey", person.DriverLicenseStateCode);
    }
}
