/*
 * Bundles the services a CAD form needs into one object. These are identity, logging, expression
 * evaluation, location and GIS, the gateway client, coded values, the current session, the CAD
 * service, time, value sources, mapping, specs, features and provisioning. A form receives them
 * all through this single dependency.
 */
using AutoMapper;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public interface ICadFormContextInternal
{
    ICadIdentityService IdentityService { get; }

    ILoggerFactory LoggerFactory { get; }

    IExpressionEvaluator ExpressionEvaluator { get; }

    ILocationService LocationService { get; }

    IGisService GisService { get; }

    ISimpleCadClient CadClient { get; }

    /// <summary>
    /// This is the internal coded value source, which adds the code-table names defined in
    /// IInternalCadCodedValueSource. The model context exposes only the public one.
    /// </summary>
    IInternalCadCodedValueSource CadCodedValueSource { get; }

    ICadCurrentSession CadCurrentSession { get; }

    ICadService CadService { get; }

    /// <summary>
    /// Form code reads the current time through this provider rather than from the system clock
    /// directly.
    /// </summary>
    ITimeProvider TimeProvider { get; }

    IValueSourceFactory ValueSourceFactory { get; }

    IMapper Mapper { get; }

    ISpecService SpecService { get; }

    IFeatureService FeatureService { get; }

    ICadProvisioningService ProvisioningService { get; }
}
