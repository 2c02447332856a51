/*
 * Whether a search result is shown; Visible is 0 and is the default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;

public enum ResultMode {
    [EnumMember(Value = "visible")]
    Visible,
    [EnumMember(Value = "hidden")]
    Hidden,
}
