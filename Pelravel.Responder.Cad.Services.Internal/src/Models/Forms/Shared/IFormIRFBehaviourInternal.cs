/*
 * Shared incident-form behaviour around IRFs. It exposes the incident type, simple incident type
 * and modifying-circumstance choice fields alongside the agency key, provisioning, the valid IRFs
 * and the currently matching IRF. It also supplies flags for showing the vehicle section and the
 * simple type choice, and builds an IncidentInitiate. Changes to the match are raised through
 * MatchingIRFChanged with a form update context.
 */
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;

public interface IFormIRFBehaviourInternal
{
    event InternalUpdateEvent<IFormUpdateContext> MatchingIRFChanged;

    string AgencyKey { get; }

    ICadProvisioning Provisioning { get; }

    List<IRFV2> ValidIRFs { get; }

    IInternalChoiceField SimpleIncidentTypeField { get; }

    IInternalChoiceField IncidentTypeField { get; }

    IInternalChoiceField ModifyingCircumstancesField { get; }

    /// <summary>
    /// Nullable, so the current selection may match no IRF.
    /// </summary>
    IRFV2? MatchingIRF { get; }

    bool ShowVehicleSection { get; }

    bool ShowSimpleIncidentTypeChoice { get; }

    IncidentInitiate GetIncidentInitiate();

    void Activate(IFormUpdateContext context);
}
