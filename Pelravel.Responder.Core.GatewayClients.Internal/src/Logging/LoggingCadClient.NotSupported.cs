/*
 * Completes LoggingCadClient with the ICadClient members it doesn't serve. Each one throws
 * NotSupportedException without opening a scope, logging or calling the child. Because these
 * methods are not async, the exception comes from the call itself, before any Task is returned.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using ICadClient = Pelravel.Responder.Core.GatewayClients.Generated.Cad.ICadClient;
using static Pelravel.Responder.Infrastructure.Comms.Logging.ILogScopeExtensions;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public partial class LoggingCadClient : LoggingClientBase, ICadClient
{

    /// <summary>
    /// Both incident-handle overloads throw, so handles for a session can't be listed through this
    /// wrapper.
    /// </summary>
    public Task<SwaggerResponse<ICollection<IncidentHandle>>> GetIncidentHandlesForSessionAsync(string customer_ID,
        string sessionId)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<ICollection<IncidentHandle>>> GetIncidentHandlesForSessionAsync(string customer_ID,
        string sessionId, CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The unit-handle overloads throw in the same way, whatever the arguments.
    /// </summary>
    public Task<SwaggerResponse<ICollection<UnitHandle>>> GetUnitHandlesForSessionAsync(string customer_ID,
        string sessionId)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<ICollection<UnitHandle>>> GetUnitHandlesForSessionAsync(string customer_ID,
        string sessionId, CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The token-free search overload in the other part forwards here, so both search entry points
    /// end in this throw.
    /// </summary>
    public Task<SwaggerResponse<IncidentAddressSearchResponse>> FindPreviousIncidentsByLocationAsync(
        string customer_ID, string sessionId, IncidentAddressSearchRequest body, CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Both V2 hazard overloads throw, while the non-V2 premise hazards lookup by location is
    /// logged and forwarded to the child.
    /// </summary>
    public Task<SwaggerResponse<V2PremiseHazards>> GetPremiseHazardsByLocationV2Async(MapPoint body)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<V2PremiseHazards>> GetPremiseHazardsByLocationV2Async(MapPoint body,
        CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Both RemoveResourcesAsync overloads throw, and agency is never read.
    /// </summary>
    public Task<SwaggerResponse<RemoveResourcesResponse>> RemoveResourcesAsync(string agency)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<RemoveResourcesResponse>> RemoveResourcesAsync(string agency,
        CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }
}
