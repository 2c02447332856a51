/*
 * Init-only settings for a toast; Empty is the default struct, in which every member is null.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Notifications;

public struct ToastConfig
{
    public string Key { get; init; }
    public string GroupKey { get; init; }
    public ToastNotificationButton Button { get; init; }
    public TimeSpan? AutoDismissPeriod { get; init; }
    public Action CloseButtonAction { get; init; }

    public static ToastConfig Empty => default;
}
