/*
 * Converts a person record between the streaming format and the form, using a single-subject
 * CreateIncidentRequest in both directions. ToDto reads the form as a partial create request and
 * takes its first subject. It then turns the date-of-birth string into a UTC timestamp and
 * converts the subject to the streaming type. LoadFromDto does the reverse: it adds the date
 * string to the incoming record, converts it, wraps it as the only subject and loads the form from
 * that request.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class PersonForm(
    ILogger<PersonForm> logger,
    ICadFormContextInternal formContext,
    IFormIRFBehaviourInternal formIrfBehaviour,
    IIdentifiableSpec identifier,
    IReadOnlyCollection<IInternalField> children,
    IFormBehaviours? behaviours = null)
    : BaseEntityIncidentEditForm<Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Subject>(logger, formContext, formIrfBehaviour, identifier, children, behaviours),
        ICadInvolvedPersonForm
{
    /// <summary>
    /// Time of day joined to a parsed date, so a date of birth becomes the start of that day.
    /// </summary>
    private static readonly TimeOnly s_midnight = new TimeOnly(0, 0);

    public override Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Subject ToDto()
    {
        // First() throws if the request holds no subject; the bindings only address subjects[0],
        // so the first subject is the person being edited.
        Pelravel.Responder.Core.GatewayClients.Generated.Cad.Subject primarySubject = ToPartialCreateRequest().Subjects.First();
        // Must run before conversion so that the streaming DTO carries the timestamp and not the
        // date string.
        PopulateDateOfBirthTimestampFromDate(primarySubject);
        return primarySubject.ToStreamingSubjectDto();
    }

    public override void LoadFromDto(Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Subject dto)
    {
        // Writes into the caller's dto, adding the date string to its AdditionalProperties before
        // conversion.
        PopulateDateOfBirthDateFromTimestamp(dto);

        Pelravel.Responder.Core.GatewayClients.Generated.Cad.Subject cadSubject = dto.ToCadSubjectDto();

        CreateIncidentRequest request = new CreateIncidentRequest
        {
            Subjects = new List<Pelravel.Responder.Core.GatewayClients.Generated.Cad.Subject> { cadSubject }
        };

        LoadFromPartialCreateRequest(request);
    }

    // The server expects a timestamp for the primary subject's date of birth, while the form holds it as a date string.
    private void PopulateDateOfBirthTimestampFromDate(Pelravel.Responder.Core.GatewayClients.Generated.Cad.Subject subject)
    {
        Pelravel.Responder.Core.GatewayClients.Generated.Cad.Person person = subject.Person;

        // Only a string value is converted; any other value, or no value, leaves the person
        // untouched.
        if (person.AdditionalProperties.TryGetValue(PersonFormBindings.DateOfBirthFieldName, out object? dateOfBirthValue)
            && dateOfBirthValue is string dateOfBirthString)
        {
            person.AdditionalProperties.Remove(PersonFormBindings.DateOfBirthFieldName);

            // DateOnly.Parse throws a FormatException on unreadable text. Example: "1985-03-07"
            // becomes 1985-03-07T00:00:00+00:00, because a UTC DateTime converts to an offset of
            // zero.
            DateOnly dateOfBirthOnly = DateOnly.Parse(dateOfBirthString);
            DateTimeOffset dateOfBirthOffset = dateOfBirthOnly.ToDateTime(s_midnight, DateTimeKind.Utc);

            person.DateOfBirth = dateOfBirthOffset;
        }
    }

    // The streamed date of birth is a timestamp; the form expects it as a date string.
    private void PopulateDateOfBirthDateFromTimestamp(Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Subject subject)
    {
        Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Person person = subject.Person;
        // A missing date of birth adds no date string, so the form field stays empty.
        if (person.DateOfBirth is { } dateOfBirth)
        {
            string formattedDate = DateParsing.ToJsonFormattedValue(dateOfBirth.DateTime.ToDateOnly());
            person.AdditionalProperties[PersonFormBindings.DateOfBirthFieldName] = formattedDate;
        }
    }

    public override MasterEntity? GetMasterEntity() => MasterEntity.Person;

    protected override string IdFieldName => PersonFormBindings.IdFieldName;
}
