/*
 * Gathers the services that the CAD form factories and forms need into one context object. Each
 * one is set once in the constructor and exposed as a read-only property. The one exception is the
 * current session, which is read from the repository at construction instead of keeping the
 * repository itself.
 */
using Pelravel.Responder.Cad.Services.Models.Forms;
using AutoMapper;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class CadFormContext : ICadFormContextInternal
{
    public CadFormContext(
        ILoggerFactory loggerFactory,
        IExpressionEvaluator expressionEvaluator,
        ILocationService locationService,
        IGisService gisService,
        ISimpleCadClient cadClient,
        ICadRepository repository,
        IInternalCadCodedValueSource cadCodedValueSource,
        ITimeProvider timeProvider,
        IValueSourceFactory valueSourceFactory,
        IMapper mapper,
        ISpecService specService,
        IFeatureService featureService,
        ICadService cadService,
        ICadProvisioningService provisioningService,
        ICadIdentityService identityService
    )
    {
        LoggerFactory = loggerFactory;
        ExpressionEvaluator = expressionEvaluator;
        LocationService = locationService;
        GisService = gisService;
        CadClient = cadClient;
        
        // Read once, here; the property keeps this result and the repository is not stored.
        CadCurrentSession = repository.CurrentSession;

        CadCodedValueSource = cadCodedValueSource;
        TimeProvider = timeProvider;
        ValueSourceFactory = valueSourceFactory;
        Mapper = mapper;
        SpecService = specService;
        FeatureService = featureService;
        CadService = cadService;
        ProvisioningService = provisioningService;
        IdentityService = identityService;
    }
    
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
    public IMapper Mapper { get; }
    public ISpecService SpecService { get; }
    public IFeatureService FeatureService { get; }

    /// <summary>
    /// Supplies the names of the role, vehicle, coverage area, sector and beat choice lists used by
    /// the book-on factory.
    /// </summary>
    public IInternalCadCodedValueSource CadCodedValueSource { get; }
}
