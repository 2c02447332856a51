/*
 * Shared incident-type behaviour for forms. It holds the agency key, provisioning, the valid IRF
 * entries and the currently matching one, plus the choice fields involved. Activate attaches it to
 * a form update context, MatchingIRFChanged raises handlers with that same context type, and
 * GetIncidentInitiate produces an initiate payload from the behaviour.
 */
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Collections;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;

public interface IFormIRFBehaviourInternal
{
    event InternalUpdateEvent<IFormUpdateContext> MatchingIRFChanged;

    string AgencyKey { get; }

    ICadProvisioning Provisioning { get; }

    IReadOnlyList<IRFV2> ValidIRFs { get; }

    IInternalChoiceField SimpleIncidentTypeField { get; }

    IInternalChoiceField IncidentTypeField { get; }

    IInternalChoiceField ModifyingCircumstancesField { get; }

    IRFV2 MatchingIRF { get; }

    /// <summary>
    /// Both Show flags are read-only here, so forms can query them but not set them.
    /// </summary>
    bool ShowVehicleSection { get; }

    bool ShowSimpleIncidentTypeChoice { get; }

    IncidentInitiate GetIncidentInitiate();

    /// <summary>
    /// Takes the form update context in which the behaviour runs, the same context type the event
    /// delivers.
    /// </summary>
    void Activate(IFormUpdateContext context);
}
