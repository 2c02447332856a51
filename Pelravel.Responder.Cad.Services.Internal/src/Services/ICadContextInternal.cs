/*
 * Bundles the services shared by CAD models. These are the gateway client, subscriptions, coded
 * values, responses, provisioning, model references, the user session, logging, features, master
 * entity converters, identity and mapping.
 */
using AutoMapper;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models.Subscriptions;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public interface ICadContextInternal
{
    ISimpleCadClient CadClient { get; }

    ICadSubscriptions Subscriptions { get; }

    /// <summary>
    /// This exposes the public ICadCodedValueSource, whereas the form context exposes the internal
    /// one that carries code-table names.
    /// </summary>
    ICadCodedValueSource CodedValueSource { get; }

    ICadResponsesService ResponsesService { get; }

    ICadProvisioningService ProvisioningService { get; }

    ICadModelReferenceServiceInternal ModelReferenceService { get; }

    IUserSessionService SessionService { get; }

    ILoggerFactory LoggerFactory { get; }

    IFeatureService FeatureService { get; }

    ICadMasterEntityConverterFactory MasterEntityConverterFactory { get; }

    ICadIdentityService CadIdentityService { get; }

    IMapper Mapper { get; }
}
