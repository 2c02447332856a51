/*
 * Sort comparison mode, serialized as caseSensitive or caseInsensitive.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;

public enum SortComparison
{
    [EnumMember(Value = "caseSensitive")] CaseSensitive,
    [EnumMember(Value = "caseInsensitive")] CaseInsensitive
}
