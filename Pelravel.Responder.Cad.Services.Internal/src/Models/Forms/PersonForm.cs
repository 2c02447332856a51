/*
 * Converts between one streaming-layer subject DTO and this form's field state by going through
 * the CAD create-incident request shape that the base class loads and produces. ToDto builds a
 * partial create request from the fields and maps its first subject back to the DTO type.
 * LoadFromDto does the reverse: it wraps the mapped subject as the only entry of a new request and
 * loads that request.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Generated = Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

/// <summary>
/// Represents a CAD person form.
/// </summary>
public class PersonForm : BaseEntityIncidentEditForm<Generated.Subject>, ICadInvolvedPersonForm
{
    /// <inheritdoc/>
    public PersonForm(
        ILogger<PersonForm> logger,
        ICadFormContextInternal formContext,
        IFormIRFBehaviourInternal formIrfBehaviour,
        IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = null)
        : base(logger, formContext, formIrfBehaviour, identifier, children, behaviours)
    {
    }

    /// <inheritdoc/>
    public override Generated.Subject ToDto()
    {
        // First() throws when the request holds no subjects; the person bindings all point under
        // "$.subjects[0]", so the form's values sit in that first entry.
        var subject = ToPartialCreateRequest().Subjects.First();
        var dtoSubject = FormContext.Mapper.Map<Generated.Subject>(subject);
        
        return dtoSubject;
    }

    /// <inheritdoc/>
    public override void LoadFromDto(Generated.Subject dto)
    {
        // Maps the streaming DTO into the CAD Subject type that the create request carries.
        var subject = FormContext.Mapper.Map<Subject>(dto);
        
        // A one-item list puts the subject at index 0, which is where the "$.subjects[0]" field
        // paths read from.
        var request = new CreateIncidentRequest
        {
            Subjects = new List<Subject>
            {
                subject
            }
        };
        
        LoadFromPartialCreateRequest(request);
    }
    
    /// <inheritdoc/>
    protected override MasterEntity MasterEntity => MasterEntity.Person;

    /// <inheritdoc/>
    protected override string IdFieldName => PersonFormBindings.IdFieldName;
}
