/*
 * Registers the Windows implementations of the view-model infrastructure services with the
 * dependency-injection container and returns the same collection so calls can be chained.
 */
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

// ReSharper disable CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;


// ReSharper restore CheckNamespace

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddViewModelWindowsInfrastructureComponents(
        this IServiceCollection services)
    {
        // The signature value is transient, so each resolution gets its own stroke collection;
        // every other service is a singleton, so, for example, the light/dark mode is shared
        // across the whole application. UiDispatchService reads Application.Current.Dispatcher in
        // its constructor, so neither it nor WindowUtils, which depends on it, can be resolved
        // before the WPF Application exists.
        return services
            .AddTransient<IBindableSignatureValue, BindableSignatureValue>()
            .AddSingleton<IUiDispatchService, UiDispatchService>()
            .AddSingleton<ILightDarkModeViewModel, LightDarkModeViewModel>()
            .AddSingleton<IWindowUtils, WindowUtils>()
            .AddSingleton<ICollectionViewManager, CollectionViewManager>()
            .AddSingleton<IClipboardManager, ClipboardManager>()
            .AddSingleton<INativeDialogService, NativeDialogService>()
            .AddSingleton<IAudioService, AudioService>();
    }
}
