/*
 * Kinds of section in a form body, written in JSON as record or list.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;

public enum FormSectionKind {
    [EnumMember(Value = "record")]
    Record,
    [EnumMember(Value = "list")]
    List,
}
