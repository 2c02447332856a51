/*
 * Helpers that treat CompletenessStage as a set of bit flags: they split a combined value into the
 * Issue, Complete and Submit stages, test for overlap, and merge a list of stages into one value.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

public static class CompletenessStageExtensions
{
    /// <summary>
    /// Checks only the three stages in s_componentStages, so any other bits are ignored, and the
    /// results always come in Issue, Complete, Submit order.
    /// </summary>
    public static IEnumerable<CompletenessStage> EnumerateStages(this CompletenessStage stageFlags)
    {
        return s_componentStages.Where(s => stageFlags.HasFlag(s));
    }

    /// <summary>
    /// True if the two values share at least one bit, unlike HasFlag, which needs every bit.
    /// </summary>
    public static bool HasAnyFlag(this CompletenessStage stageFlags, CompletenessStage flags)
    {
        return (stageFlags & flags) != 0;
    }

    public static List<CompletenessStage> ListStages(this CompletenessStage stageFlags)
    {
        return EnumerateStages(stageFlags).ToList();
    }

    public static CompletenessStage CombineCompletenessStages(this IEnumerable<CompletenessStage>? blockedStages)
    {
        CompletenessStage CombineStages(CompletenessStage first, CompletenessStage second)
        {
            return first | second;
        }

        // A null list yields All and an empty list yields None, so no list and an empty list mean
        // opposite things; for example [Issue, Submit] gives Issue | Submit.
        if (blockedStages == null)
        {
            return CompletenessStage.All;
        }

        return blockedStages
            .Aggregate(CompletenessStage.None, CombineStages);
    }

    private static readonly List<CompletenessStage> s_componentStages = new List<CompletenessStage>()
    {
        CompletenessStage.Issue,
        CompletenessStage.Complete,
        CompletenessStage.Submit,
    };
}
