/*
 * Stores SavedAgencyInfo records in the API scope as a "Package"/"AgencyInfo" collection, with
 * caching, versioning and all other storage behaviour taken from the
 * BaseCachedItemRepositoryVersioned base.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Login.Internal.Package;

public class AgencyInfoRepository(IObjectDatabase database, ILogger<AgencyInfoRepository> logger)
    : BaseCachedItemRepositoryVersioned<SavedAgencyInfo>(RepositoryScope.Api, database, logger, ItemType.Collection, "Package", "AgencyInfo", true), IAgencyInfoRepository;
