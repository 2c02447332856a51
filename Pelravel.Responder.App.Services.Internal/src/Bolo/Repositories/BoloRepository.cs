/*
 * Stores AnnotatedBolo records as a user-scoped collection in the object database, keyed by each
 * record's Id.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Bolo.Dtos;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Repositories
{
    public class BoloRepository : BaseCollectionRepositorySimple<AnnotatedBolo>, IBoloRepository
    {
        public BoloRepository(IObjectDatabase database, ILogger<BoloRepository> logger)
            : base(RepositoryScope.UserInAgency, database, logger, ItemType.Bolo, "Bolos", "BoloItems")
        { }

        protected override string GetId(AnnotatedBolo value)
        {
            // The ! operator only silences the nullable warning; it adds no runtime check.
            return value.Id!;
        }
    }
}
