/*
 * A bundle of UI services passed to view-models as a single constructor parameter, as
 * LoadingViewModel and BaseDialogViewModel receive it. It groups the clipboard, collection views,
 * dialogs and popups, navigation, notifications and toasts, messaging, audio, UI-thread dispatch,
 * parameterized view-model creation and logger creation. It also creates menu separators.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Platform.Notifications;

namespace Pelravel.Responder.Infrastructure.ViewModels.Context;

public interface IUiContext
{
    IClipboardManager ClipboardManager { get; }
    ICollectionViewManager CollectionViewManager { get; }
    IDialogService DialogService { get; }
    INativeDialogService NativeDialogService { get; }
    IDialogPopupService DialogPopupService { get; }
    INavigationService NavigationService { get; }
    INotificationService NotificationService { get; }
    IToastNotificationService ToastNotificationService { get; }
    IMessenger Messenger { get; }
    IAudioService AudioService { get; }
    IUiDispatchService DispatchService { get; }
    IParameterizedViewModelFactory ParameterizedViewModelFactory { get; }
    ILoggerFactory LoggerFactory { get; }

    /// <summary>
    /// Returns a separator item for menus.
    /// </summary>
    SeparatorMenuItemViewModel CreateSeparatorMenuItem();
}
