/*
 * Gathers into one object the services that dispatch forms need, so a form takes a single
 * dependency instead of many constructor arguments. Every member is a getter, so forms can read
 * these services but cannot replace them through this interface.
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

public interface ICadFormContextInternal
{
    ICadIdentityService IdentityService { get; }

    ILoggerFactory LoggerFactory { get; }

    IExpressionEvaluator ExpressionEvaluator { get; }

    ILocationService LocationService { get; }

    IGisService GisService { get; }

    /// <summary>
    /// The client here is the simple dispatch client, not a higher-level service.
    /// </summary>
    ISimpleCadClient CadClient { get; }

    /// <summary>
    /// This is the internal coded-value source, which adds the code-table names used to look up
    /// choice lists.
    /// </summary>
    IInternalCadCodedValueSource CadCodedValueSource { get; }

    /// <summary>
    /// Exposes the public session interface rather than the internal one.
    /// </summary>
    ICadCurrentSession CadCurrentSession { get; }

    ICadService CadService { get; }

    /// <summary>
    /// Time comes from an injected provider and not from the system clock.
    /// </summary>
    ITimeProvider TimeProvider { get; }

    IValueSourceFactory ValueSourceFactory { get; }

    ISpecService SpecService { get; }

    IFeatureService FeatureService { get; }

    ICadProvisioningService ProvisioningService { get; }

    ICultureService CultureService { get; }

    ICadActivePlansService ActivePlansService { get; }
}
