/*
 * Answers query permissions per CQSearchDestination: which request types are permitted and whether
 * that destination needs authentication. It also offers a check across all destinations and the
 * shared state-link authentication info.
 */
using System.Collections.Generic;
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
