/*
 * Registers the Windows platform services: activity monitoring, toast notifications, printing
 * through an off-screen WebView2 browser, barcode images and system information.
 */
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Platform.AppActivity;
using Pelravel.Responder.Infrastructure.Platform.Internal.AppActivity;
using Pelravel.Responder.Infrastructure.Platform.Internal.Notifications;
using Pelravel.Responder.Infrastructure.Platform.Internal.Printing;
using Pelravel.Responder.Infrastructure.Platform.Internal.Printing.Content;
using Pelravel.Responder.Infrastructure.Platform.Internal.System;
using Pelravel.Responder.Infrastructure.Platform.Notifications;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Platform.System;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Declared in the Microsoft.Extensions.DependencyInjection namespace so the extension appears on
/// IServiceCollection wherever that namespace is already imported.
/// </summary>
public static class ServiceCollectionExtension
{
    public static IServiceCollection AddPlatformInfrastructureComponents(this IServiceCollection services)
    {
        // The lifecycle interfaces are passed as extra type arguments alongside the service
        // interface, all naming the same implementation.
        services.AddSingleton<IApplicationActivityMonitor, IShutdownAware, ApplicationActivityMonitor>();
        services.AddSingleton<INotificationService, IStartupAware, IShutdownAware, WindowsNotificationService>();

        services.AddSingleton<IPrintService, ISessionAware, WindowsPrintService>();
        services.AddSingleton<IPrinterService, PrinterService>();
        // BarcodeImageGenerator has no fields and builds a new writer on each call, so one
        // instance can serve every caller.
        services.AddSingleton<IBarcodeImageGenerator, BarcodeImageGenerator>();
        // Every print job, browser and renderer is used once, so each is made new.
        services.AddTransientWithParameterizedServiceFactory<PrintJob, IPrintable>();
        // Supplies the OffScreenBrowser factory that PrintJob calls once per print method to get a
        // new browser.
        services.AddTransientWithServiceFactory<OffScreenBrowser>();
        services.AddTransient<IWebContentRenderer, WebContentRenderer>();
        // Supplies the factory that PrintJob.Initialize uses to pick a renderer from the
        // printable's content.
        services.AddParameterizedServiceFactory<IWebContentRenderer, IWebContent>(true);
        services.AddTransient<ISimpleHtmlContent, SimpleHtmlContent>();

        services.AddSingleton<ISystemInfoService, SystemInfoService>();
        services.AddSingleton<ISystemLauncherService, SystemLauncherService>();
        // Returning the collection lets further registrations chain onto this call.
        return services;
    }
}
