/*
 * Builds and shows the native alert for a newly assigned incident and clears earlier dispatch
 * alerts. Every alert uses the group key "cad", so the ClearNativeCadNotifications call made
 * before each new alert removes the previous ones and leaves only the newest. The optional button
 * navigates to the incident's expanded view and closes the in-app assigned-incident dialog.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Infrastructure.Platform.Notifications;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.Util.Text;
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;


namespace Pelravel.Responder.Cad.ViewModels.Notification;

public static class CadNotificationServiceExtensions
{
    public static void DisplayNativeIncidentAssignedNotification(
        this IUiContext uiContext,
        ICadIncident incident,
        bool showViewIncidentButton)
    {
        uiContext.ClearNativeCadNotifications();

        NativeToastButton viewButton = new NativeToastButton(Resources.Cad_NotificationNavigateIncident,
            new ActionCommand(() =>
            {
                uiContext.NavigationService.NavigateIncidentExpandedViewAsync(
                    incident, null, null, CadExpandedIncidentActions.ShowSummary);
                // After navigating, this asks the dialog service to close the
                // CadAssignedIncidentNotificationViewModel dialog, so acting on the native alert
                // also dismisses the in-app one.
                uiContext.DialogService.Close<CadAssignedIncidentNotificationViewModel>();
            }));

        NativeToastButton[] buttons = showViewIncidentButton ? new[] { viewButton } : Array.Empty<NativeToastButton>();
        NativeToastAudio audio = new NativeToastAudio(uiContext.AudioService.BuildMsAppxUri("IncidentDispatchNotification.wav"));

        // Keeps the last four characters as a short badge: "AB123456" gives "3456", "123" stays
        // "123" and null stays null.
        string badgeNumber = incident.IncidentNumber?.Length > 4
            ? incident.IncidentNumber[^4..]
            : incident.IncidentNumber;

        // The middle subtitle line joins nature, modifying circumstance and badge with the
        // vertical separator; the nature parts are null when the incident has no nature.
        string subtitle2 = TextUtil.ConcatenateWithSeparator(
            Resources.Infrastructure_VerticalSeparator,
            incident.Nature?.Nature?.ToDisplayString(),
            incident.Nature?.ModifyingCircumstance?.ToDisplayString(),
            badgeNumber);

        // The subtitle stacks the priority line, the nature/badge line and the location on
        // separate lines, in that order.
        string priorityText = string.Format(Resources.Cad_PriorityTextDescription, incident.Priority.Value);

        NativeToastConfig config = new NativeToastConfig(incident.IncidentId,
            Resources.Cad_AssignedNotificationTitle, buttons)
        {
            Subtitle = TextUtil.ConcatenateWithSeparator(
                Environment.NewLine,
                priorityText,
                subtitle2,
                incident.Location?.DisplayText
            ),
            Audio = audio,
            GroupKey = "cad"
        };
        uiContext.NotificationService.DisplayToast(config);
    }

    public static void ClearNativeCadNotifications(this IUiContext uiContext)
    {
        uiContext.NotificationService.CloseAllWithGroupKey("cad");
    }
}
