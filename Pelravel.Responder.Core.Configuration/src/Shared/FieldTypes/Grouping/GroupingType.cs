/*
 * Grouping mode, with EnumMember wire names grouped and inline.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;

public enum GroupingType
{
    [EnumMember(Value = "grouped")] Grouped,
    [EnumMember(Value = "inline")] Inline
}
