/*
 * Adds an evidence item's ids and types to a log scope under the names the media services log
 * them with; a null item still passes every property name, with null values.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public static class ILogScopeExtensions
{
    public static ILogScope EvidenceItem(this ILogScope scope, IEvidenceItem? item) =>
        scope.AddProperty("evidenceId", item?.EvidenceId)
            .AddProperty("attachmentId", item?.Id)
            .AddProperty("evidenceType", item?.EvidenceType)
            .AddProperty("contentType", item?.ContentType);
}
