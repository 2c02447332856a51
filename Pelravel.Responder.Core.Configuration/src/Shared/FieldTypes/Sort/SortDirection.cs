/*
 * Sort order. Ascending has value zero, so it is the default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;

public enum SortDirection
{
    [EnumMember(Value = "ascending")] Ascending,
    [EnumMember(Value = "descending")] Descending
}
