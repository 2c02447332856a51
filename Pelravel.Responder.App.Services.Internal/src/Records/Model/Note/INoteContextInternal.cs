/*
 * Bundles the services a note works with into one read-only context: a time provider, the evidence
 * service, the incident records service, a source DTO provider and a logger factory. Only getters
 * are declared, so each implementation decides where each service comes from.
 */
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Internal.Records.Services.Notes;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note
{
    public interface INoteContextInternal
    {
        ITimeProvider TimeProvider { get; }
        IEvidenceService EvidenceService { get; }
        IIncidentRecordsService IncidentRecordsService { get; }
        ISourceDtoProvider SourceDtoProvider { get; }
        ILoggerFactory LoggerFactory { get; }
    }
}
