/*
 * Bundles the CAD client, services, mapper, logging and configuration objects passed in by the
 * container into one object that other CAD code can take as a single dependency. Every member is
 * set once in the constructor and exposed read-only. The exception is the model reference service,
 * which is held as a Lazy and resolved only on the first read of ModelReferenceService.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Subscriptions;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;

namespace Pelravel.Responder.Cad.Services.Internal.Services
{
    public class CadContext : ICadContextInternal
    {
        /// <summary>
        /// The Lazy is kept unevaluated, so constructing this context does not construct the model
        /// reference service; the first read of ModelReferenceService does that, and later reads
        /// return the same instance.
        /// </summary>
        private readonly Lazy<ICadModelReferenceServiceInternal> _modelReferenceService;

        public CadContext(ISimpleCadClient cadClient,
                          IUserSessionService userSessionService,
                          ICadResponsesService responsesService,
                          ICadProvisioningService provisioningService,
                          ILoggerFactory loggerFactory,
                          ICadCodedValueSource codedValueSource,
                          IFeatureService featureService,
                          ICadSubscriptions subscriptions,
                          IMapper mapper,
                          ICadMasterEntityConverterFactory masterEntityConverterFactory,
                          Lazy<ICadModelReferenceServiceInternal> modelReferenceService,
                          ICadIdentityService identityService)
        {
            _modelReferenceService = modelReferenceService;
            Mapper = mapper;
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
        }

        public ICadSubscriptions Subscriptions { get; }

        public ICadCodedValueSource CodedValueSource { get; }

        public ISimpleCadClient CadClient { get; }

        public ICadResponsesService ResponsesService { get; }

        public ICadProvisioningService ProvisioningService { get; }
        /// <summary>
        /// Reading this property forces the Lazy on first access, so any failure while creating
        /// that service surfaces at this read rather than in the constructor.
        /// </summary>
        public ICadModelReferenceServiceInternal ModelReferenceService => _modelReferenceService.Value;

        public IUserSessionService SessionService { get; }

        public ILoggerFactory LoggerFactory { get; }

        public IFeatureService FeatureService { get; }

        public ICadMasterEntityConverterFactory MasterEntityConverterFactory { get; }

        public ICadIdentityService CadIdentityService { get; }
        public IMapper Mapper { get; }
    }
}
