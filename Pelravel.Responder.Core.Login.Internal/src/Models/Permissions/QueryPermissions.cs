/*
 * Maps each interface name to the query request types the login reply permits on it, and picks out
 * the one permission whose state auth type calls for state link authentication. Callers filter a
 * search destination's request types against that map and ask whether the destination is the
 * authenticated interface. Both lookups are fixed at construction, and the logger-only constructor
 * leaves an empty map and no authenticated interface.
 */
using Pelravel.Responder.Core.Configuration.Models.Permissions;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Internal.Permissions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class QueryPermissions : IQueryPermissions
{
    private readonly ILogger<QueryPermissions> _logger;
    private readonly Dictionary<string, ICollection<string>> _validQueries;
    private readonly QueryPermission? _authenticatedQuery;

    public QueryPermissions(ILogger<QueryPermissions> logger)
    {
        _logger = logger;
        _validQueries = new Dictionary<string, ICollection<string>>();
    }

    /// <summary>
    /// A null list is logged as a warning but still yields an empty map and no authenticated
    /// permission.
    /// </summary>
    public QueryPermissions(ILogger<QueryPermissions> logger, ICollection<QueryPermission>? permissions)
    {
        _logger = logger;

        if (permissions is null)
        {
            _logger.LogWarning("No permissions provided.");
        }

        _validQueries = CreatePermittedQueryRequests(permissions);
        _authenticatedQuery = GetAuthenticatedPermission(permissions);
    }

    public ICollection<string> GetPermittedCqRequestTypes(CQSearchDestination cqSearchDestination)
    {
        // An interface absent from the map gets an empty list, not null.
        if (!_validQueries.TryGetValue(cqSearchDestination.Destination, out var queries))
        {
            return new List<string>();
        }

        // Returns only types both permitted and requested: permitted {A, B} with requested {B, C}
        // gives {B}.
        return queries.Intersect(cqSearchDestination.RequestTypes).ToList();
    }

    public bool HasAnyStateLinkAuthenticatedDestinations()
    {
        return _authenticatedQuery is not null;
    }

    public IStateLinkAuthenticationInfo GetStateLinkAuthenticationInfo()
    {
        if (_authenticatedQuery is null)
        {
            throw new NotSupportedException("No permission requiring state link authentication found.");
        }

        return _authenticatedQuery.ToStateLinkAuthenticationInfo();
    }

    public bool HasAuthenticationRequirement(CQSearchDestination cqSearchDestination)
    {
        // Compares the destination with the chosen interface by exact, case-sensitive string
        // equality.
        return _authenticatedQuery is not null && _authenticatedQuery.Interface == cqSearchDestination.Destination;
    }

    private static Dictionary<string, ICollection<string>> CreatePermittedQueryRequests(ICollection<QueryPermission>? permissions)
    {
        // Two permissions with the same interface name make ToDictionary throw an
        // ArgumentException, which escapes the constructor.
        return permissions?.ToDictionary(p => p.Interface, p => p.RequestTypes)
               ?? new Dictionary<string, ICollection<string>>();
    }

    private QueryPermission? GetAuthenticatedPermission(ICollection<QueryPermission>? permissions)
    {
        if (permissions is null)
        {
            return null;
        }

        // Keeps permissions whose auth type is set and not None; a missing StateAuth or a None
        // type is left out.
        var authenticationRequiredPermissions = permissions.Where(x => x.StateAuth?.AuthType is not null and not StateAuthAuthType.None).ToList();

        if (authenticationRequiredPermissions.Count == 1)
        {
            return authenticationRequiredPermissions[0];
        }

        // With several candidates the first in list order is used, and the rest only appear in the
        // error log.
        if (authenticationRequiredPermissions.Count > 1)
        {
            _logger.LogError("Multiple interfaces requiring state link authentication found: {interfaces}",
                authenticationRequiredPermissions.Select(x => x.Interface).ConcatenateWithSeparator(", "));
            return authenticationRequiredPermissions[0];
        }

        return null;
    }
}
