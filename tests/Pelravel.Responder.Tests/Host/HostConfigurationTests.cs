/*
 * Checks the real host configuration on a machine without WPF. One theory builds the host once per
 * service type and resolves that type, so a missing or unbuildable registration throws from
 * GetRequiredService. The other test adds singletons for the WPF-side interfaces and turns on
 * ValidateOnBuild, so Build itself checks the constructor dependencies of every registered class.
 * It then asks only whether certain top-level services are registered, without constructing them.
 * Each test builds and disposes its own host, so no state carries between cases.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Pelravel.Responder.App.Host.Context;
using Pelravel.Responder.App.Services.Global.LifeCycle;
using Pelravel.Responder.App.Services.Global.UI;
using Pelravel.Responder.App.Services.Internal.Global.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Core.Logging.Internal.Upload.LogSender;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;
using Pelravel.Responder.Core.Media.Capture.Barcode;
using Pelravel.Responder.Core.Media.Capture.File;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Presentation.Audio;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.Comms.Http;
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
using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Signature;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Window;
using Pelravel.Responder.Tests.App;
using Xunit;

namespace Pelravel.Responder.Tests.Host;

/// <summary>
/// xUnit runs the tests of one named collection one at a time, so these do not overlap with other
/// tests in that collection; the name refers to Serilog's static logger, which is shared across the
/// process.
/// </summary>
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

        // GetRequiredService throws when the type is not registered or a dependency cannot be
        // resolved, so a failure surfaces there before NotNull. The theory runs once per
        // InlineData type, each time with a fresh host that the using statement disposes.
        Assert.NotNull(host.Services.GetRequiredService(serviceType));
    }

    /// <summary>
    /// The host as the program builds it, with only the services of the WPF registrations
    /// (ConfigureWpfServices) stood in: every class the host registers can be built from what the
    /// host registers, so a dependency that nothing registers fails the build of the host. The
    /// services that the program asks for and no registered class needs must be registered; they
    /// rest on Windows' encrypted storage, so they are not built here.
    /// </summary>
    [Fact]
    public void Host_BuildsEveryRegisteredClassFromWhatTheHostRegisters()
    {
        using IHost host = new HostConfiguration().CreateHostBuilder()
            .ConfigureServices(services => services
                .AddSingleton(Fake.Of<IBindableSignatureValue>())
                .AddSingleton(Fake.Of<IUiDispatchService>())
                .AddSingleton(Fake.Of<ILightDarkModeService>())
                .AddSingleton(Fake.Of<IWindowUtils>())
                .AddSingleton(Fake.Of<ICollectionViewManager>())
                .AddSingleton(Fake.Of<IClipboardManager>())
                .AddSingleton(Fake.Of<INativeDialogService>())
                .AddSingleton(Fake.Of<IAudioService>())
                .AddSingleton(Fake.Of<IEvidenceMediaCaptureService>())
                .AddSingleton(Fake.Of<IFileMediaCaptureService>())
                .AddSingleton(Fake.Of<IBarcodeDetectionService>())
                .AddSingleton(Fake.Of<IMediaDeviceChoiceSelector>())
                .AddSingleton(Fake.Of<IAudioPlayerFactory>())
                .AddSingleton(Fake.Of<IImageSourceProvider>())
                .AddSingleton(Fake.Of<IMainWindow>()))
            .UseDefaultServiceProvider(options => options.ValidateOnBuild = true)
            .Build();

        // IServiceProviderIsService answers whether a type is registered without building it, so
        // these services can be checked without touching the encrypted storage they rest on.
        var registered = host.Services.GetRequiredService<IServiceProviderIsService>();
        // All seven types must be registered; a single missing one fails the assertion, and
        // Assert.All reports which one.
        Assert.All([typeof(IStartupService), typeof(IShutdownService), typeof(IMainViewModel), typeof(IFormViewModelContext),
            typeof(ICadClient), typeof(IOidcClient), typeof(ILogUploadService)], type => Assert.True(registered.IsService(type)));
    }
}
