/*
 * Maps a client form state onto the recent status change history state with the same member name,
 * one to one.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

public static class FormStateExtensions
{
    /// <summary>
    /// Archived has no history counterpart and throws ArgumentOutOfRangeException with a message.
    /// Any value outside the listed members, such as an undefined integer cast to the enum, reaches
    /// the discard arm and throws the same exception type without a message.
    /// </summary>
    public static RecentStatusChangeHistoryNewState ToRecentStatusChangeHistoryNewState
    (
        this ClientFormState state
    ) => state switch
    {
        ClientFormState.Initialized => RecentStatusChangeHistoryNewState.Initialized,
        ClientFormState.InProgress => RecentStatusChangeHistoryNewState.InProgress,
        ClientFormState.Review => RecentStatusChangeHistoryNewState.Review,
        ClientFormState.Issued => RecentStatusChangeHistoryNewState.Issued,
        ClientFormState.Complete => RecentStatusChangeHistoryNewState.Complete,
        ClientFormState.NonCompliant => RecentStatusChangeHistoryNewState.NonCompliant,
        ClientFormState.Unknown => RecentStatusChangeHistoryNewState.Unknown,
        ClientFormState.Archived => throw new ArgumentOutOfRangeException
        (
            paramName: nameof(state),
            actualValue: state,
            "Invalid conversion attempted"
        ),
        _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
    };
}
