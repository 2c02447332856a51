using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;

/// <summary>
/// Converts a <see cref="ICadIncidentInvolvedPerson"/> to a CAD master entity using spec-based save instructions.
/// </summary>
public class PersonCadMasterEntityConverter : BaseCadMasterEntityConverter<ICadIncidentInvolvedPerson>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PersonCadMasterEntityConverter"/> class.
    /// </summary>
    /// <param name="jsonPathUtils">Json path utilities.</param>
    /// <param name="specService">The spec service used to get property save types.</param>
    public PersonCadMasterEntityConverter(IJsonPathUtils jsonPathUtils, ISpecService specService) :
        base(jsonPathUtils, specService, MasterEntity.Person)
    {
    }

    /// <inheritdoc cref="BaseCadMasterEntityConverter{T}"/>
    protected override void Serialize(ICadIncidentInvolvedPerson person, CadMasterEntitySaver saver)
    {
        saver.Save("lastName", person.LastName);
        saver.Save("firstName", person.FirstName);
        saver.Save("dateOfBirth", person.DateOfBirth);
        saver.Save("genderKey", person.Gender);
        saver.Save("driverLicenseNumber", person.DriverLicenseNumber);
        saver.Save("driverLicenseStateKey", person.DriverLicenseStateCode);
    }
}
