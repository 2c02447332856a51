using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

/// <summary>
/// To determine how to render this given the current form data.
/// </summary>
public enum TitleComponentTitleType
{
    /// <summary>
    /// Render with the given text as is
    /// </summary>
    [EnumMember(Value = "text")]
    Text,

    /// <summary>
    /// Render with the given field's formatted data value
    /// </summary>
    [EnumMember(Value = "fieldValue")]
    FieldValue,

    /// <summary>
    /// Render as a separator to splice together TitleComponents
    /// </summary>
    [EnumMember(Value = "separator")]
    Separator
}
