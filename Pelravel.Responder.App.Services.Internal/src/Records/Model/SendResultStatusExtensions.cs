/*
 * Decides whether a send result counts as a finished attempt: every known status except Failed
 * and Cancelled does.
 */
using System;

namespace Pelravel.Responder.App.Services.Internal.Records.Model;

public static class SendResultStatusExtensions
{
    public static bool IsSuccessOrCriticalFailure(this SendResultStatus status)
    {
        switch (status)
        {
            case SendResultStatus.Sent:
            case SendResultStatus.Deleted:
            case SendResultStatus.Conflicted:
            case SendResultStatus.Missing:
            case SendResultStatus.TooLarge:
                return true;

            case SendResultStatus.Failed:
            case SendResultStatus.Cancelled:
                return false;

            // Any status not listed throws, so a new enum member must be added to one of the two
            // groups above.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
