namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Context;

using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

/// <inheritdoc />
public class UiContext(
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
  IAudioService audioService
) : IUiContext {
  /// <inheritdoc />
  public IClipboardManager ClipboardManager { get; } = clipboardManager;

  /// <inheritdoc />
  public ICollectionViewManager CollectionViewManager { get; } = collectionViewManager;
  
  /// <inheritdoc />
  public IDialogService DialogService { get; } = dialogService;
  
  /// <inheritdoc />
  public INativeDialogService NativeDialogService { get; } = nativeDialogService;

  /// <inheritdoc />
  public IDialogPopupService DialogPopupService { get; } = dialogPopupService;

  /// <inheritdoc />
  public INavigationService NavigationService { get; } = navigationService;

  /// <inheritdoc />
  public IToastNotificationService ToastNotificationService { get; } = toastNotificationService;

  /// <inheritdoc />
  public IMessenger Messenger { get; } = messenger;

  /// <inheritdoc />
  public IAudioService AudioService { get; } = audioService;

  /// <inheritdoc />
  public IUiDispatchService DispatchService { get; } = uiDispatchService;

  /// <inheritdoc />
  public IParameterizedViewModelFactory ParameterizedViewModelFactory { get; } =
    parameterizedViewModelFactory;
}
