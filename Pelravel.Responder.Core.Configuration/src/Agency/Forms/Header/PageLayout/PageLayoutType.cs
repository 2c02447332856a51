/*
 * Layout choices whose strings double as the discriminators for IPageLayoutSpec subtypes; Default
 * is 0.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;

public enum PageLayoutType {
    [EnumMember(Value = "default")]
    Default,
    [EnumMember(Value = "continuous")]
    Continuous,
    [EnumMember(Value = "paginated")]
    Paginated,
}
