/*
 * Builds a login permission set from one of three sources: nothing, a login error response or a
 * successful login response. Only the success path sets IsAuthorised and fills the AMS, query and
 * CAD permissions from the response. The other two paths share CreateNotAuthorized, which gives
 * default-constructed permission objects. Both response paths turn the agency list into a
 * dictionary keyed by agency id that leaves out archived agencies. Properties have private init,
 * so only these factories set them.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Login.Internal.Permissions;

public class Permissions
{
    public static Permissions CreateEmpty(ILoggerFactory loggerFactory)
    {
        return CreateNotAuthorized(loggerFactory, []);
    }

    public static Permissions FromErrorResponse(ILoggerFactory loggerFactory, LoginErrorResponse errorResponse)
    {
        // A failed login still exposes the agencies the error lists, but every permission object
        // is empty.
        return CreateNotAuthorized(loggerFactory, CreateAvailableAgencies(errorResponse.AllowedAgencies));
    }

    public static Permissions FromSuccessResponse(ILoggerFactory loggerFactory, LoginResponse response)
    {
        return new Permissions()
        {
            AvailableAgencies = CreateAvailableAgencies(response.Agencies),
            IsAuthorised = true,
            AmsPermissions = new AmsPermissions(response.Permissions),
            QueryPermissions = new QueryPermissions(loggerFactory.CreateLogger<QueryPermissions>(), response.Permissions.Queries),
            CadPermissions = new CadPermissions(response.Permissions.Cad),
        };
    }

    private static Dictionary<string, Agency> CreateAvailableAgencies(ICollection<LoginAgency> agencies)
    {
        // A null agency list gives an empty dictionary, so FromErrorResponse works when
        // AllowedAgencies is absent.
        if (agencies == null)
            return [];

        // An agency whose Archived is null counts as not archived, and two agencies with the same
        // Id make ToDictionary throw.
        return agencies
            .Where(x => !x.Archived.GetValueOrDefault())
            .ToDictionary(y => y.Id, z => new Agency(z));
    }

    private static Permissions CreateNotAuthorized(ILoggerFactory loggerFactory, Dictionary<string, Agency> availableAgencies)
    {
        return new Permissions()
        {
            AvailableAgencies = availableAgencies,
            IsAuthorised = false,
            AmsPermissions = new AmsPermissions(),
            QueryPermissions = new QueryPermissions(loggerFactory.CreateLogger<QueryPermissions>()),
            CadPermissions = new CadPermissions(),
        };
    }

    public Dictionary<string, Agency> AvailableAgencies { get; private init; }

    public bool IsAuthorised { get; private init; }

    public IAmsPermissions AmsPermissions { get; private init; }

    public IQueryPermissions QueryPermissions { get; private init; }

    public ICadPermissions CadPermissions { get; private init; }
}
