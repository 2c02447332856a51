/*
 * Lists how a form title is rendered, serialized by the strings "text" and "concatenate".
 * Concatenate joins title components, which are fixed values or hooks into field values.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

public enum TitleTitleType
{
    /// <summary>
    /// The empty value is here for backwards compatibility with forms that don't have a titleType
    /// The behaviour without a titleType is to render the title by concatenating its components.
    /// </summary>
    [EnumMember(Value = "text")]
    Text,

    /// <summary>
    /// Render by concatenating title components,
    /// which are either fixed values or hooks into field values
    /// </summary>
    [EnumMember(Value = "concatenate")]
    Concatenate,
}
