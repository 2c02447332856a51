/*
 * Registers the Windows implementations of the view-model infrastructure services in the
 * dependency-injection container. The class sits in the Microsoft.Extensions.DependencyInjection
 * namespace, so the extension method is visible wherever IServiceCollection is used, with no extra
 * using directive. The signature value is transient, so each resolution gets its own stroke
 * collection. Every other service is a singleton, so the UI dispatcher, theme state and window
 * helper are shared across the application, and WindowUtils receives the same IUiDispatchService
 * instance.
 */
using Microsoft.Extensions.DependencyInjection;

using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Signature;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Window;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Signature;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Window;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddViewModelWindowsInfrastructureComponents(this IServiceCollection services)
    {
        services.AddTransient<IBindableSignatureValue, BindableSignatureValue>();
        // Resolving this reads Application.Current.Dispatcher, so it must first be resolved after
        // the WPF Application exists.
        services.AddSingleton<IUiDispatchService, UiDispatchService>();
        services.AddSingleton<ILightDarkModeService, LightDarkModeService>();
        services.AddSingleton<IWindowUtils, WindowUtils>();
        services.AddSingleton<ICollectionViewManager, CollectionViewManager>();
        services.AddSingleton<IClipboardManager, ClipboardManager>();
        services.AddSingleton<INativeDialogService, NativeDialogService>();
        services.AddSingleton<IAudioService, AudioService>();

        // Returning the same collection lets further registrations chain onto this call.
        return services;
    }
}
