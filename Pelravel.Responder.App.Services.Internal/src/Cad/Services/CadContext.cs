/*
 * Bundles the CAD services a caller needs into one object, so they can be passed around as a
 * single dependency. Every service comes in through the constructor and is exposed through a
 * get-only property, set once and never replaced. Only the model reference service arrives wrapped
 * in Lazy, so it is created the first time ModelReferenceService is read rather than when the
 * context is built.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Subscriptions;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services
{
    public class CadContext : ICadContextInternal
    {
        /// <summary>
        /// Kept as Lazy so that building this context does not build the model reference service.
        /// The first read creates it, and later reads reuse the same instance.
        /// </summary>
        private readonly Lazy<ICadModelReferenceServiceInternal> _modelReferenceService;

        public CadContext(
            ISimpleCadClient cadClient,
            IUserSessionService userSessionService,
            ICadResponsesService responsesService,
            ICadProvisioningService provisioningService,
            ILoggerFactory loggerFactory,
            ICadCodedValueSource codedValueSource,
            IFeatureService featureService,
            ICadSubscriptions subscriptions,
            ICadMasterEntityConverterFactory masterEntityConverterFactory,
            Lazy<ICadModelReferenceServiceInternal> modelReferenceService,
            ICadIdentityService identityService,
            IIncidentNotificationServiceInternal incidentNotificationService,
            IEvidenceService evidenceService)
        {
            _modelReferenceService = modelReferenceService;
            CadClient = cadClient;
            SessionService = userSessionService;
            ResponsesService = responsesService;
            ProvisioningService = provisioningService;
            LoggerFactory = loggerFactory;
            CodedValueSource = codedValueSource;
            FeatureService = featureService;
            Subscriptions = subscriptions;
            MasterEntityConverterFactory = masterEntityConverterFactory;
            CadIdentityService = identityService;
            IncidentNotificationService = incidentNotificationService;
            EvidenceService = evidenceService;
        }

        /// <summary>
        /// Apart from ModelReferenceService, every property returns the constructor argument it was
        /// given.
        /// </summary>
        public ICadSubscriptions Subscriptions { get; }
        public ICadCodedValueSource CodedValueSource { get; }
        public ISimpleCadClient CadClient { get; }

        public ICadResponsesService ResponsesService { get; }
        public ICadProvisioningService ProvisioningService { get; }
        /// <summary>
        /// Reading Value resolves the lazy service on first access, so any exception from creating
        /// it surfaces here rather than in the constructor.
        /// </summary>
        public ICadModelReferenceServiceInternal ModelReferenceService => _modelReferenceService.Value;

        public IUserSessionService SessionService { get; }

        public ILoggerFactory LoggerFactory { get; }

        public IFeatureService FeatureService { get; }

        public ICadMasterEntityConverterFactory MasterEntityConverterFactory { get; }
        public ICadIdentityService CadIdentityService { get; }
        public IIncidentNotificationServiceInternal IncidentNotificationService { get; }
        public IEvidenceService EvidenceService { get; }
    }
}
