/*
 * Answers which common query request types the user may send to each search destination and
 * whether destinations need state link authentication, and supplies that authentication info.
 */
using Pelravel.Responder.Core.Configuration.Models.Permissions;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public interface IQueryPermissions
{
    ICollection<string> GetPermittedCqRequestTypes(CQSearchDestination cqSearchDestination);

    bool HasAnyStateLinkAuthenticatedDestinations();

    IStateLinkAuthenticationInfo GetStateLinkAuthenticationInfo();

    bool HasAuthenticationRequirement(CQSearchDestination cqSearchDestination);
}
