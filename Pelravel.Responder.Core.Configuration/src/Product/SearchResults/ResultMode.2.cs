/*
 * Whether a result field or section is shown; Visible is 0, so it is the default.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;

using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using System.Runtime.Serialization;

public enum ResultMode
{
    [EnumMember(Value = "visible")]
    Visible,

    [EnumMember(Value = "hidden")]
    Hidden
}
