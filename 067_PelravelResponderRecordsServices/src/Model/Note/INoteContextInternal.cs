using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Internal.Services.Notes;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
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
