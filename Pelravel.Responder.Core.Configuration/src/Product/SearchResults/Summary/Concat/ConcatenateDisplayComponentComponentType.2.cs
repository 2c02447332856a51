/*
 * Kinds of concatenate component; the strings match IConcatenateDisplayComponent's subtype keys.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;

using System.Runtime.Serialization;

public enum ConcatenateDisplayComponentComponentType
{
    [EnumMember(Value = "fieldValue")]
    FieldValue,

    [EnumMember(Value = "separator")]
    Separator
}
