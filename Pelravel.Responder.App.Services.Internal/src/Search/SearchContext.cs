/*
 * Bundles the services a search needs into one object so they can be passed together. Each
 * constructor argument is exposed unchanged as a read-only property.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Factories;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.App.Services.Internal.Search;

public class SearchContext(
    ISpecService specService,
    ITimeProvider timeProvider,
    ISearchDatabaseFactory searchDatabaseFactory,
    Lazy<ISubmitSearchService> submitSearchService,
    IIdentitySource identitySource,
    ILoggerFactory loggerFactory) : ISearchContextInternal
{
    public ISpecService SpecService { get; } = specService;

    public ITimeProvider TimeProvider { get; } = timeProvider;

    public ISearchDatabaseFactory SearchDatabaseFactory { get; } = searchDatabaseFactory;

    /// <summary>
    /// The submit service stays wrapped in Lazy, so it is created only when Value is first read,
    /// not when this context is built.
    /// </summary>
    public Lazy<ISubmitSearchService> SubmitSearchService { get; } = submitSearchService;

    public IIdentitySource IdentitySource { get; } = identitySource;

    public ILoggerFactory LoggerFactory { get; } = loggerFactory;
}
