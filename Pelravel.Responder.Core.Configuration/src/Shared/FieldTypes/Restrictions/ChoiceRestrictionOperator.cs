/*
 * Choice restriction comparison, serialized as the symbols = and !=.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;

public enum ChoiceRestrictionOperator
{
    [EnumMember(Value = "=")] Eq,
    [EnumMember(Value = "!=")] Ne
}
