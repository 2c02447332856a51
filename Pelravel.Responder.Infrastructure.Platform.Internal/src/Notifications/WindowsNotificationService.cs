/*
 * Shows Windows toast notifications built from NativeToastConfig and runs a button's command when
 * the user clicks it. Each displayed config is remembered by Id, and each button carries the toast
 * Id and button Id as arguments. The activation handler, subscribed in StartupAsync and removed in
 * ShutdownAsync, parses those arguments, finds the stored config and button, and invokes the
 * command through the UI dispatch service. Shown toasts are tagged with their Id and put in a
 * group prefixed with an app-wide key. CloseAllWithGroupKey removes that group from the
 * notification history and drops the stored configs with the same group key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Uwp.Notifications;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Platform.Notifications;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Window;
using Windows.UI.Notifications;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Notifications;

public partial class WindowsNotificationService : INotificationService,
                                                  IShutdownAware,
                                                  IStartupAware
{
    private const string AppWideGroup = "responder";
    private const string ToastId = "toastId";
    private const string ButtonId = "buttonId";

    private readonly IApplicationInfo _applicationInfo;
    /// <summary>
    /// Configs of toasts that may still be clicked, keyed by config Id; always read and written
    /// under _lock.
    /// </summary>
    private readonly IDictionary<string, NativeToastConfig> _openToastConfigs;

    private readonly IUiDispatchService _dispatchService;
    private readonly ILogger<WindowsNotificationService> _logger;
    /// <summary>
    /// Guards both the mute flag and the config dictionary, so display, activation and mute changes
    /// coming from different threads see consistent state.
    /// </summary>
    private readonly object _lock;
    private readonly IWindowUtils _windowUtils;
    private bool _isMuted;

    public WindowsNotificationService(ILogger<WindowsNotificationService> logger,
                                      IUiDispatchService                  dispatchService,
                                      IWindowUtils                        windowUtils,
                                      IApplicationInfo                    applicationInfo)
    {
        _logger = logger;
        _dispatchService = dispatchService;
        _windowUtils = windowUtils;
        _applicationInfo = applicationInfo;
        _openToastConfigs = new Dictionary<string, NativeToastConfig>();
        _lock = new object();
    }

    public bool IsMuted
    {
        get
        {
            lock (_lock)
            {
                return _isMuted;
            }
        }
        set
        {
            lock (_lock)
            {
                _isMuted = value;
            }
        }
    }

    [ContractVerification(false)]
    public void CloseAllWithGroupKey(string groupKey)
    {
        try
        {
            _logger.LogInformation("Clearing notifications: {group}",
                                   groupKey);
            // Uses the same prefixed key that OnToastNotificationShown assigns as the toast's
            // Group.
            ToastNotificationManagerCompat.History.RemoveGroup(GenerateAppGroupKey(groupKey));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                             "Unable to clear notifications: {group}",
                             groupKey);
        }
        finally
        {
            // Runs even when clearing the history fails, so configs of that group are always
            // forgotten and later clicks on them cannot find a button.
            RemoveConfigWithGroupKey(groupKey);
        }
    }

    [ContractVerification(false)]
    public void DisplayToast(NativeToastConfig config)
    {
        try
        {
            _logger.LogInformation("Displaying notification: {group}",
                                   config.GroupKey);

            // Stored before the toast is built so that a click arriving right after display can
            // already find it; a config with a null Id is not stored.
            AddConfig(config);

            var builder = new ToastContentBuilder();
            builder.AddText(config.Title);

            if (config.Subtitle is not null)
            {
                builder.AddText(config.Subtitle);
            }

            if (config.Attribution is not null)
            {
                builder.AddAttributionText(config.Attribution);
            }

            if (HasSupportedAudio(config.Audio))
            {
                // Mute is read at display time and passed as the silent flag, so changing IsMuted
                // later does not affect toasts already shown.
                builder.AddAudio(config.Audio.Src,
                                 config.Audio.Loop,
                                 IsMuted);
            }
            else if (IsMuted)
            {
                builder.AddAudio(new ToastAudio { Silent = true });
            }

            foreach (var button in config.Buttons.Values)
            {
                // Each button carries both Ids as arguments; these are the only data
                // NotificationOnActivated gets back to locate the command.
                builder.AddButton(new ToastButton()
                                 .SetContent(button.Label)
                                 .AddArgument(ToastId,
                                              config.Id)
                                 .AddArgument(ButtonId,
                                              button.Id));
            }

            builder.Show(notification => { OnToastNotificationShown(config,
                                                                    notification); });
        }
        catch (Exception ex)
        {
            // A toast that failed to show is forgotten so that the dictionary keeps only displayed
            // toasts.
            RemoveConfig(config.Id);
            _logger.LogError(ex,
                             "Error displaying notification");
        }
    }

    private void OnToastNotificationShown(NativeToastConfig   config,
                                          ToastNotification notification)
    {
        _logger.LogInformation("Notification shown: {group}",
                               config.GroupKey);

        // Tag and Group let the notification history find this toast when a group is cleared.
        notification.Tag = config.Id;
        notification.Group = GenerateAppGroupKey(config.GroupKey);
    }

    private void NotificationOnActivated(ToastNotificationActivatedEventArgsCompat args)
    {
        try
        {
            _logger.LogInformation("Notification activated");

            var toastArgs = ToastArguments.Parse(args.Argument);
            var id        = toastArgs[ToastId];
            var buttonId  = toastArgs[ButtonId];
            // An Id that is no longer stored, for example after its group was cleared, makes the
            // dictionary lookup throw, and that ends in the catch below.
            var toast     = GetConfig(id);
            var button    = toast.Buttons[buttonId];

            DispatchTryExecuteButton(button);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                             "Error executing toast notification action");
        }
        finally
        {
            // The window is brought forward after every activation, even when the button could not
            // be found or run.
            DispatchShowWindow();
        }
    }

    private bool HasSupportedAudio(NativeToastAudio audio)
    {
        if (audio is { Src: not null })
        {
            // Local file sounds are always allowed.
            if (audio.Src.IsFile)
            {
                return true;
            }

            if (audio.Src.IsMsAppxUri())
            {
                // ms-appx sounds are used only when the app runs with package identity; otherwise
                // the toast is shown without sound.
                return _applicationInfo.PackageInfo.HasCurrentPackage;
            }

            _logger.LogWarning("Notification contains unsupported audio format");
        }

        return false;
    }

    private void DispatchTryExecuteButton(NativeToastButton button)
    {
        // The command runs on the UI thread; the returned task is not awaited, so the handler
        // returns without waiting for the command.
        _dispatchService.InvokeAsync(() => { TryExecuteButton(button); },
                                     CancellationToken.None);
    }

    private void TryExecuteButton(NativeToastButton button)
    {
        try
        {
            _logger.LogInformation("Executing notification button");

            // Commands are called with a null parameter; one that reports it cannot execute is
            // logged and skipped.
            if (button.Command.CanExecute(null))
            {
                button.Command.Execute(null);

                _logger.LogInformation("Notification button executed");
            }
            else
            {
                _logger.LogWarning("Notification button unable to execute");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                             "Error executing notification button");
        }
    }

    public Task StartupAsync()
    {
        // Toast clicks are handled only between StartupAsync and ShutdownAsync.
        ToastNotificationManagerCompat.OnActivated += NotificationOnActivated;
        return Task.CompletedTask;
    }

    public Task ShutdownAsync()
    {
        ToastNotificationManagerCompat.OnActivated -= NotificationOnActivated;
        return Task.CompletedTask;
    }

    private void AddConfig(NativeToastConfig config)
    {
        lock (_lock)
        {
            if (config.Id is null)
            {
                return;
            }

            _openToastConfigs[config.Id] = config;
        }
    }

    private void RemoveConfig(string id)
    {
        lock (_lock)
        {
            if (id is null)
            {
                return;
            }

            _openToastConfigs.Remove(id);
        }
    }

    private void RemoveConfigWithGroupKey(string groupKey)
    {
        lock (_lock)
        {
            // ToList copies the matches before removal, because removing from the dictionary while
            // enumerating its Values would throw.
            _openToastConfigs.Values
                             .Where(x => x.GroupKey == groupKey)
                             .ToList()
                             .ForEach(x => { _openToastConfigs.Remove(x.Id); });
        }
    }

    private NativeToastConfig GetConfig(string id)
    {
        lock (_lock)
        {
            return _openToastConfigs[id];
        }
    }

    private void DispatchShowWindow()
    {
        _dispatchService.InvokeAsync(_windowUtils.BringMainWindowToFront, CancellationToken.None);
    }

    private static string GenerateAppGroupKey(string group)
    {
        // For example, group "calls" becomes "respondercalls".
        return AppWideGroup + group;
    }
}
