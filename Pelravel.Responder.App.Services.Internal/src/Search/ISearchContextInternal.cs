/*
 * Bundles the shared services a search model needs: specs, time, database creation, identity and
 * logging. The submit service is wrapped in Lazy, so it is only resolved when its Value is first
 * read.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Factories;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.App.Services.Internal.Search;

public interface ISearchContextInternal
{
    ISpecService SpecService { get; }

    ITimeProvider TimeProvider { get; }
    
    ISearchDatabaseFactory SearchDatabaseFactory { get; }
    
    Lazy<ISubmitSearchService> SubmitSearchService { get; }
    
    IIdentitySource IdentitySource { get; }
    
    ILoggerFactory LoggerFactory { get; }
}
