/*
 * Shows Windows toast notifications built from NativeToastConfig and routes their button clicks
 * back to the config's commands. DisplayToast stores the config in _openToasts under its Id,
 * builds text, attribution, optional audio and one background-activation button per config button,
 * then shows it. The show callback tags the notification with the config Id, sets its group with
 * the "responder" prefix and hooks Activated, Failed and Dismissed. Each of those handlers unhooks
 * and drops the stored config; Activated first parses the clicked button Id and runs its command
 * on the UI dispatcher, then calls DispatchShowWindow.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Uwp.Notifications;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Platform.Notifications;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Window;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Notifications;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Notifications
{
    /// <summary>
    /// Provides a service for managing Windows-based notifications, including displaying and handling toast
    /// notifications.
    /// </summary>
    public partial class WindowsNotificationService : INotificationService
    {
        #region Fields

        /// <summary>
        /// Prefixed to every group key, so "alerts" becomes "responderalerts"; both showing and
        /// CloseAllWithGroupKey pass through GenerateAppGroupKey so the groups match.
        /// </summary>
        private const string AppWideGroup = "responder";
        private const string ButtonAction = "action";

        private readonly ILogger<WindowsNotificationService> _logger;
        private readonly IUiDispatchService _dispatchService;
        private readonly IWindowUtils _windowUtils;
        private readonly IApplicationInfo _applicationInfo;
        /// <summary>
        /// Open configs keyed by config Id, looked up through the toast Tag on activation; a second
        /// toast with the same Id replaces the earlier entry.
        /// </summary>
        private readonly IDictionary<string, NativeToastConfig> _openToasts;

        #endregion

        #region Constructor

        public WindowsNotificationService(ILogger<WindowsNotificationService> logger, IUiDispatchService dispatchService, IWindowUtils windowUtils, IApplicationInfo applicationInfo)
        {
            _logger = logger;
            _dispatchService = dispatchService;
            _windowUtils = windowUtils;
            _applicationInfo = applicationInfo;
            _openToasts = new Dictionary<string, NativeToastConfig>();
        }

        #endregion

        #region Public Method

        public void CloseAllWithGroupKey(string groupKey)
        {
            try
            {
                ToastNotificationManagerCompat.History.RemoveGroup(GenerateAppGroupKey(groupKey));
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Unable to clear notifications");
            }
        }

        public void DisplayToast(NativeToastConfig config)
        {
            try
            {
                // Stored before showing so activation can find it; the catch removes it again if
                // building or showing throws.
                _openToasts[config.Id] = config;

                var builder = new ToastContentBuilder();
                builder.AddText(config.Title);

                if (config.Subtitle != null)
                {
                    builder.AddText(config.Subtitle);
                }

                if (config.Attribution != null)
                {
                    builder.AddAttributionText(config.Attribution);
                }

                if (HasSupportedAudio(config.Audio))
                {
                    // HasSupportedAudio has already checked Audio and Src for null, hence the
                    // null-forgiving operator.
                    builder.AddAudio(config.Audio!.Src, config.Audio.Loop);
                }

                foreach (NativeToastButton button in config.Buttons.Values)
                {
                    // Each button carries its Id under the "action" argument, which
                    // NotificationOnActivated reads back to pick the command.
                    builder.AddButton(new ToastButton()
                        .SetContent(button.Label)
                        .AddArgument(ButtonAction, button.Id)
                        .SetBackgroundActivation());
                }

                // The callback receives the ToastNotification object, which is where tag, group
                // and event handlers get attached.
                builder.Show(notification => OnToastNotificationShown(config, notification));
            }
            catch (Exception e)
            {
                _openToasts.Remove(config.Id);
                _logger.LogError(e, "Unable to display toast notification");
            }
        }

        /// <summary>
        /// Does nothing when the Id is unknown, the command is null or CanExecute(null) is false;
        /// the command always gets a null parameter.
        /// </summary>
        public static void TryExecuteButton(NativeToastConfig config, string buttonId)
        {
            if (config.Buttons.TryGetValue(buttonId, out var button) && button.Command != null && button.Command.CanExecute(null))
            {
                button.Command.Execute(null);
            }
        }

        #endregion

        #region Private Methods

        private void OnToastNotificationShown(NativeToastConfig config, ToastNotification notification)
        {
            notification.Tag = config.Id;
            notification.Group = GenerateAppGroupKey(config.GroupKey);
            HookToast(notification);
        }

        private void NotificationOnDismissed(ToastNotification toast, ToastDismissedEventArgs args)
        {
            _logger.LogInformation("Notification dismissed: {group}", toast.Group);

            UnHookToast(toast);
        }

        private void NotificationOnFailed(ToastNotification toast, ToastFailedEventArgs args)
        {
            _logger.LogError(args.ErrorCode, "Notification failed: {group}", toast.Group);
            UnHookToast(toast);
        }

        private void NotificationOnActivated(ToastNotification toast, object? args)
        {
            try
            {
                _logger.LogInformation("Notification activated: {group}", toast.Group);

                // The Tag holds the config Id; after UnHookToast has removed the entry, this
                // lookup fails and no command runs.
                if (toast.Tag != null && _openToasts.TryGetValue(toast.Tag, out var config))
                {
                    if (args is ToastActivatedEventArgs activatedEventArgs)
                    {
                        var arguments = ToastArguments.Parse(activatedEventArgs.Arguments);

                        if (arguments.TryGetValue(ButtonAction, out string? actionId))
                        {
                            // The lambda captures config and actionId, so removing the entry in
                            // the finally block does not affect the queued call.
                            _dispatchService.InvokeAsync(() => { TryExecuteButton(config, actionId); });
                        }

                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error executing toast action: {group}", toast.Group);
            }
            finally
            {
                // Runs on every activation, including a body click with no action argument or an
                // exception while parsing, so the entry is always released and the window call
                // always made.
                UnHookToast(toast);
                DispatchShowWindow();
            }
        }

        private bool HasSupportedAudio(NativeToastAudio? audio)
        {
            if (audio != null && audio.Src != null)
            {
                // File URIs are always accepted; ms-appx URIs only when the app runs with a
                // package identity; any other scheme gets no audio element.
                if (audio.Src.IsFile)
                {
                    return true;
                }

                if (audio.Src.IsMsAppxUri())
                {
                    return _applicationInfo.HasCurrentPackage;
                }
            }

            return false;
        }

        private void HookToast(ToastNotification toast)
        {
            toast.Activated += NotificationOnActivated;
            toast.Failed += NotificationOnFailed;
            toast.Dismissed += NotificationOnDismissed;
        }

        private void UnHookToast(ToastNotification toast)
        {
            toast.Activated -= NotificationOnActivated;
            toast.Failed -= NotificationOnFailed;
            toast.Dismissed -= NotificationOnDismissed;

            // Entries are keyed by Tag, so an untagged toast leaves the dictionary unchanged.
            if (toast.Tag != null)
            {
                _openToasts.Remove(toast.Tag);
            }
        }

        private static string GenerateAppGroupKey(string group)
        {
            return AppWideGroup + group;
        }

        #endregion
    }
}
