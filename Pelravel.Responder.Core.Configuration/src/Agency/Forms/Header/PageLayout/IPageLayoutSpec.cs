/*
 * Page layout specs are read from JSON by their "type" property, and each discriminator string
 * matches a PageLayoutType EnumMember value. Every layout also carries page margins.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;

[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(DefaultPageLayoutSpec), "default")]
[JsonSubtypes.KnownSubType(typeof(ContinuousPageLayoutSpec), "continuous")]
[JsonSubtypes.KnownSubType(typeof(PaginatedPageLayoutSpec), "paginated")]
public interface IPageLayoutSpec {
    PageLayoutType LayoutType { get; }
    PageMarginsSpec Margins { get; }
}
