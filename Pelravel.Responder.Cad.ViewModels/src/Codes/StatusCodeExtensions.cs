/*
 * Maps a status category code to its enum member and to a sort index for grouping statuses by
 * category. A null code maps to None, and any category outside the fixed lookup sorts after the
 * known ones.
 */
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.Cad.ViewModels.Codes;

public static class StatusCodeExtensions
{
    public static StatusCategoryCode ToStatusCategoryCode(this Code statusCategoryCode)
    {
        return statusCategoryCode == null
            ? StatusCategoryCode.None
            : statusCategoryCode.Code1.GetEnumMemberFromValue<StatusCategoryCode>();
    }

    /// <summary>
    /// Gets the index used to group status codes based on its category.
    /// </summary>
    /// <param name="statusCategoryCode">The category code.</param>
    /// <returns>The index of the group.</returns>
    public static int ToGroupIndex(this Code statusCategoryCode)
    {
        // A null code or a null Code1 becomes an empty string, so the dictionary lookup never gets
        // a null key, which would throw.
        var code = statusCategoryCode?.Code1 ?? string.Empty;

        // Categories not in the lookup get 100, which sorts after indexes 0 to 8. For example,
        // "Enroute" gives 1 and "Pending" gives 100.
        return !s_groupIndexLookup.ContainsKey(code)
            ? 100
            : s_groupIndexLookup[code];
    }

    /// <summary>
    /// Keys use the default case-sensitive comparer and must match Code1 exactly, so "at scene"
    /// falls through to 100.
    /// </summary>
    private static readonly Dictionary<string, int> s_groupIndexLookup = new()
    {
        { "Assigned", 0 },
        { "Enroute", 1 },
        { "At Scene", 2 },
        { "Clear", 3 },
        { "To Other", 4 },
        { "At Other", 5 },
        { "Acknowledged", 6 },
        { "Administrative", 7 },
        { "Other Activity", 8 }
    };
}
