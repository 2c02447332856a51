/*
 * Holds one instance of each screen service, all handed in through the constructor, so a consumer
 * can take this single object in place of thirteen separate dependencies. Every service is a
 * get-only property set once here. The separator factory stays private, and callers reach it only
 * through CreateSeparatorMenuItem, which passes each call straight to it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Platform.Notifications;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Context;

public class UiContext : IUiContext
{
    private readonly IFactory<SeparatorMenuItemViewModel> _separatorMenuItemFactory;

    /// <summary>
    /// No argument is checked for null, so a null passed in is stored as it is and fails only where
    /// that property is first used.
    /// </summary>
    public UiContext(
        IClipboardManager clipboardManager,
        ICollectionViewManager collectionViewManager,
        IDialogService dialogService,
        INativeDialogService nativeDialogService,
        INavigationService navigationService,
        IToastNotificationService toastNotificationService,
        IMessenger messenger,
        IUiDispatchService uiDispatchService,
        IParameterizedViewModelFactory parameterizedViewModelFactory,
        IDialogPopupService dialogPopupService,
        IAudioService audioService,
        INotificationService notificationService,
        ILoggerFactory loggerFactory,
        IFactory<SeparatorMenuItemViewModel> separatorMenuItemFactory)
    {
        ClipboardManager = clipboardManager;
        CollectionViewManager = collectionViewManager;
        DialogService = dialogService;
        NativeDialogService = nativeDialogService;
        NavigationService = navigationService;
        ToastNotificationService = toastNotificationService;
        Messenger = messenger;
        // The parameter is named uiDispatchService but lands in the property DispatchService, so
        // search for both names when tracing its uses.
        DispatchService = uiDispatchService;
        ParameterizedViewModelFactory = parameterizedViewModelFactory;
        DialogPopupService = dialogPopupService;
        AudioService = audioService;
        NotificationService = notificationService;
        LoggerFactory = loggerFactory;
        _separatorMenuItemFactory = separatorMenuItemFactory;
    }

    /// <summary>
    /// Each property is assigned once in the constructor and cannot be replaced afterwards, so
    /// every consumer of one UiContext shares the same service instances.
    /// </summary>
    public IClipboardManager ClipboardManager { get; }
    public ICollectionViewManager CollectionViewManager { get; }
    public IDialogService DialogService { get; }
    public INativeDialogService NativeDialogService { get; }
    public IDialogPopupService DialogPopupService { get; }
    public INavigationService NavigationService { get; }
    public INotificationService NotificationService { get; }
    public IToastNotificationService ToastNotificationService { get; }
    public IMessenger Messenger { get; }
    public IAudioService AudioService { get; }
    public IUiDispatchService DispatchService { get; }
    public IParameterizedViewModelFactory ParameterizedViewModelFactory { get; }
    /// <summary>
    /// The factory is exposed rather than a single logger, so each consumer can create an ILogger
    /// under its own category.
    /// </summary>
    public ILoggerFactory LoggerFactory { get; }

    /// <summary>
    /// Returns whatever the injected factory's Create gives back, unchanged.
    /// </summary>
    public SeparatorMenuItemViewModel CreateSeparatorMenuItem()
    {
        return _separatorMenuItemFactory.Create();
    }
}
