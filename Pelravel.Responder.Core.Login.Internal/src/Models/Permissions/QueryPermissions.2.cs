/*
 * Holds the query permissions from a login response and answers which request types a destination
 * may use and whether it needs state link authentication. Both fields are derived once in the
 * constructor and never change afterwards. At most one permission is kept as the state link
 * authenticated query, even when several qualify.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Permissions;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Internal.Permissions;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class QueryPermissions : IQueryPermissions
{
    private readonly ILogger<QueryPermissions> _logger;
    private readonly Dictionary<string, ICollection<string>> _validQueries;
    private readonly QueryPermission? _authenticatedQuery;

    /// <summary>
    /// Leaves the map empty and the authenticated query null, so no destination has permitted
    /// request types or an authentication requirement.
    /// </summary>
    public QueryPermissions(ILogger<QueryPermissions> logger)
    {
        _logger = logger;
        _validQueries = new Dictionary<string, ICollection<string>>();
    }

    public QueryPermissions(ILogger<QueryPermissions> logger,
        ICollection<QueryPermission>? permissions)
    {
        _logger = logger;
        // A null list is only logged here. The helpers below then return an empty map and a null
        // authenticated query.
        if (permissions == null)
        {
            _logger.LogWarning("No permissions provided.");
        }

        _validQueries = CreatePermittedQueryRequests(permissions);
        _authenticatedQuery = GetAuthenticatedPermission(permissions);
    }

    public ICollection<string> GetPermittedCqRequestTypes(
        CQSearchDestination cqSearchDestination)
    {
        if (!_validQueries.TryGetValue(cqSearchDestination.Destination,
            out var validRequests))
        {
            return new List<string>();
        }

        // Returns a new list of the types both allowed and requested, without duplicates. For
        // example, allowed {"A","B"} and requested {"B","C"} give ["B"].
        return validRequests.Intersect(cqSearchDestination.RequestTypes).ToList();
    }

    public bool HasAnyStateLinkAuthenticatedDestinations()
    {
        return _authenticatedQuery != null;
    }

    /// <summary>
    /// Callers are expected to check HasAnyStateLinkAuthenticatedDestinations first, because this
    /// throws when no such permission exists.
    /// </summary>
    public IStateLinkAuthenticationInfo GetStateLinkAuthenticationInfo()
    {
        if (_authenticatedQuery == null)
        {
            throw new NotSupportedException(
                "No permission requiring state link authentication found.");
        }

        return _authenticatedQuery.ToStateLinkAuthenticationInfo();
    }

    /// <summary>
    /// Only the single chosen permission counts. The comparison is an exact, case-sensitive string
    /// match of Interface against Destination.
    /// </summary>
    public bool HasAuthenticationRequirement(CQSearchDestination cqSearchDestination)
    {
        return _authenticatedQuery != null &&
               _authenticatedQuery.Interface == cqSearchDestination.Destination;
    }

    /// <summary>
    /// ToDictionary throws ArgumentException if two permissions share the same Interface.
    /// </summary>
    private static Dictionary<string, ICollection<string>>
        CreatePermittedQueryRequests(
            ICollection<QueryPermission>? permissions)
    {
        if (permissions == null)
        {
            return new Dictionary<string, ICollection<string>>();
        }

        // Dictionary of { "interfaceBeingQueried", set of allowed request types }
        return permissions.ToDictionary(
            p => p.Interface, p => p.RequestTypes);
    }

    private QueryPermission? GetAuthenticatedPermission(
        ICollection<QueryPermission>? permissions)
    {
        if (permissions == null)
        {
            return null;
        }

        // Excludes permissions with no StateAuth, a null AuthType or AuthType None.
        var permissionsRequiringStateLinkAuthentication =
            permissions
                .Where(x =>
                    x.StateAuth?.AuthType is not (null or StateAuthAuthType.None))
                .ToList();

        if (permissionsRequiringStateLinkAuthentication.Count == 1)
        {
            return permissionsRequiringStateLinkAuthentication[0];
        }
        // With several matches, the error lists their interfaces, and the first one in collection
        // order is used.
        if (permissionsRequiringStateLinkAuthentication.Count > 1)
        {
            _logger.LogError(
                "Multiple interfaces requiring state link authentication found: {interfaces}",
                permissionsRequiringStateLinkAuthentication.Select(x => x.Interface)
                    .ConcatenateWithSeparator(", "));

            // Continue like nothing is wrong
            return permissionsRequiringStateLinkAuthentication[0];
        }

        return null;
    }
}
