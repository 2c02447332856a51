/*
 * Holds the services that form factories, fields and validators reach through one object. The
 * constructor stores each injected dependency in a read-only property, and the factories above
 * read identity, active plans, coded values and features from it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

/// <summary>
/// Implements ICadFormContextInternal; the factory classes receive it as their formContext
/// argument.
/// </summary>
public class CadFormContext : ICadFormContextInternal
{
    /// <summary>
    /// Every argument is stored as given, with no null checks; the repository is the only one not
    /// kept.
    /// </summary>
    public CadFormContext(
        ILoggerFactory loggerFactory,
        IExpressionEvaluator expressionEvaluator,
        ILocationService locationService,
        IGisService gisService,
        ISimpleCadClient cadClient,
        Collection.ICadRepository repository,
        IInternalCadCodedValueSource cadCodedValueSource,
        ITimeProvider timeProvider,
        IValueSourceFactory valueSourceFactory,
        ISpecService specService,
        IFeatureService featureService,
        ICadService cadService,
        ICadProvisioningService provisioningService,
        ICadIdentityService identityService,
        ICultureService cultureService,
        ICadActivePlansService activePlansService)
    {
        LoggerFactory = loggerFactory;
        ExpressionEvaluator = expressionEvaluator;
        LocationService = locationService;
        GisService = gisService;
        CadClient = cadClient;
        // CurrentSession is read once here, so the context keeps the session object present at
        // construction rather than asking the repository each time.
        CadCurrentSession = repository.CurrentSession;
        CadCodedValueSource = cadCodedValueSource;
        TimeProvider = timeProvider;
        ValueSourceFactory = valueSourceFactory;
        SpecService = specService;
        FeatureService = featureService;
        CadService = cadService;
        ProvisioningService = provisioningService;
        IdentityService = identityService;
        CultureService = cultureService;
        ActivePlansService = activePlansService;
    }

    /// <summary>
    /// All properties are get-only, so after construction the context cannot be pointed at other
    /// services.
    /// </summary>
    public ICadIdentityService IdentityService { get; }
    public ILoggerFactory LoggerFactory { get; }
    public IExpressionEvaluator ExpressionEvaluator { get; }
    public ILocationService LocationService { get; }
    public IGisService GisService { get; }
    public ISimpleCadClient CadClient { get; }
    public ICadCurrentSession CadCurrentSession { get; }
    public ICadService CadService { get; }
    public ICadProvisioningService ProvisioningService { get; }
    public ITimeProvider TimeProvider { get; }
    public IValueSourceFactory ValueSourceFactory { get; }
    public ISpecService SpecService { get; }
    public IFeatureService FeatureService { get; }
    public IInternalCadCodedValueSource CadCodedValueSource { get; }
    public ICultureService CultureService { get; }
    public ICadActivePlansService ActivePlansService { get; }
}
