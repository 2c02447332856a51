using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Pelravel.Responder.App.Host.Context;
using Pelravel.Responder.App.Services.Bolo.Services;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Global.LifeCycle;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Internal.Global.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Records.Notifications;
using Pelravel.Responder.App.ViewModels.Search.Notifications;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.LocationServices.Policy;
using Pelravel.Responder.Core.Logging.Internal.Upload.LogSender;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Platform.System;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Files;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Xunit;

namespace Pelravel.Responder.Tests.Host;

[Collection("Serilog's static logger")]
public class HostConfigurationTests
{
    /// <summary>
    /// The host as HostConfiguration builds it, with the same settings file, less the
    /// registrations that load WPF types (they can't load on Linux). It serves the joined parts'
    /// services that run on this machine.
    /// </summary>
    [Theory]
    [InlineData(typeof(IParameterizedFactory))]
    [InlineData(typeof(ILoggingService))]
    [InlineData(typeof(ITimeProvider))]
    [InlineData(typeof(ICultureService))]
    [InlineData(typeof(IFileOpener))]
    [InlineData(typeof(IUserSessionService))]
    [InlineData(typeof(IGlobalSessionService))]
    [InlineData(typeof(IHostInfoService))]
    [InlineData(typeof(IApplicationInfo))]
    [InlineData(typeof(IUpdateService))]
    [InlineData(typeof(ITaskRunnerEnableCondition))]
    [InlineData(typeof(NoStreamEncryption))]
    [InlineData(typeof(IHttpHandlerFactory))]
    [InlineData(typeof(IBaseAddressSource))]
    [InlineData(typeof(IPrinterService))]
    [InlineData(typeof(ISystemInfoService))]
    [InlineData(typeof(IMessenger))]
    [InlineData(typeof(IRegionCollection))]
    [InlineData(typeof(IParameterizedViewModelFactory))]
    [InlineData(typeof(INmeaLocationSource))]
    [InlineData(typeof(IDemoLocationSource))]
    [InlineData(typeof(IBiometricsService))]
    [InlineData(typeof(IStreamingResponseRegister))]
    [InlineData(typeof(IExpressionEvaluator))]
    [InlineData(typeof(IStartupLogWriter))]
    [InlineData(typeof(IFieldViewModelFactory))]
    public void Host_ServesTheJoinedParts(Type serviceType)
    {
        using IHost host = new HostConfiguration().CreateHostBuilder().Build();

        Assert.NotNull(host.Services.GetRequiredService(serviceType));
    }

    /// <summary>
    /// Services that the host registers but that can't be built on Linux (they rest on Windows
    /// storage, on the WPF registrations or on parts that join later): the host must still register them.
    /// </summary>
    [Theory]
    [InlineData(typeof(IUserPreferencesService))]
    [InlineData(typeof(IGlobalPreferencesService))]
    [InlineData(typeof(ILightDarkModeViewModel))]
    [InlineData(typeof(ICadClient))]
    [InlineData(typeof(IDistributionStatusService))]
    [InlineData(typeof(ISpecService))]
    [InlineData(typeof(ICodeTableService))]
    [InlineData(typeof(IBasemapService))]
    [InlineData(typeof(IMapContext))]
    [InlineData(typeof(ILoginManager))]
    [InlineData(typeof(IPermissionService))]
    [InlineData(typeof(ILogUploadService))]
    [InlineData(typeof(ICameraService))]
    [InlineData(typeof(IOidcClient))]
    [InlineData(typeof(ILoginViewModelNavigationManager))]
    [InlineData(typeof(IFieldContext))]
    [InlineData(typeof(IEntityBarcodeParsingService))]
    [InlineData(typeof(ILocationPolicyService))]
    [InlineData(typeof(IGisServiceAddressSearch))]
    [InlineData(typeof(IStartupService))]
    [InlineData(typeof(IShutdownService))]
    [InlineData(typeof(ISearchService))]
    [InlineData(typeof(IBoloService))]
    [InlineData(typeof(ICadService))]
    [InlineData(typeof(IFormsService))]
    [InlineData(typeof(INotesService))]
    [InlineData(typeof(IMainViewModel))]
    [InlineData(typeof(IOfflineBannerViewModel))]
    [InlineData(typeof(IFeatureService))]
    [InlineData(typeof(ISignOutAwareService))]
    [InlineData(typeof(ISearchNotifier))]
    [InlineData(typeof(ICadNotifier))]
    [InlineData(typeof(IRecordsNotifier))]
    public void Host_RegistersThePartsThatNeedWindows(Type serviceType)
    {
        using IHost host = new HostConfiguration().CreateHostBuilder().Build();

        Assert.True(host.Services.GetRequiredService<IServiceProviderIsService>().IsService(serviceType));
    }
}
