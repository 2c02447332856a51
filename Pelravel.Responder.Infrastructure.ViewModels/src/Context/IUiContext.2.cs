using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Context;

public interface IUiContext
{
    IClipboardManager ClipboardManager { get; }
    ICollectionViewManager CollectionViewManager { get; }
    IDialogService DialogService { get; }
    INativeDialogService NativeDialogService { get; }
    IDialogPopupService DialogPopupService { get; }
    INavigationService NavigationService { get; }

    IToastNotificationService ToastNotificationService { get; }

    IMessenger Messenger { get; }

    IAudioService AudioService { get; }
    IUiDispatchService DispatchService { get; }

    IParameterizedViewModelFactory ParameterizedViewModelFactory { get; }
}
