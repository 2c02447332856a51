/*
 * Tests whether an issue's blocked stages share any flag with the given set of completeness
 * stages.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

public static class IssueExtensions
{
    public static bool BlocksAnyStage(this IIssue issue, CompletenessStage stages)
    {
        return issue.BlockedStages.HasAnyFlag(stages);
    }
}
