/*
 * Read-only bundle of the services that dispatch models share, so a model receives one dependency
 * instead of many. It exposes internal interfaces for model references and incident notifications,
 * which gives holders of the context members that the public services lack.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Cad.Models.Subscriptions;
using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public interface ICadContextInternal
{
    ISimpleCadClient CadClient { get; }

    ICadSubscriptions Subscriptions { get; }

    /// <summary>
    /// Uses the public coded-value source, whereas the form context exposes the internal one.
    /// </summary>
    ICadCodedValueSource CodedValueSource { get; }

    ICadResponsesService ResponsesService { get; }

    ICadProvisioningService ProvisioningService { get; }

    /// <summary>
    /// Internal reference service, used to obtain incident and unit references by key.
    /// </summary>
    ICadModelReferenceServiceInternal ModelReferenceService { get; }

    IUserSessionService SessionService { get; }

    ILoggerFactory LoggerFactory { get; }

    IFeatureService FeatureService { get; }

    ICadMasterEntityConverterFactory MasterEntityConverterFactory { get; }

    ICadIdentityService CadIdentityService { get; }

    IIncidentNotificationServiceInternal IncidentNotificationService { get; }

    IEvidenceService EvidenceService { get; }
}
