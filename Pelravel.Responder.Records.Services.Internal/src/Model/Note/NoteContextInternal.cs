/*
 * Groups a time provider, evidence service, incident records service, source DTO provider and
 * logger factory behind INoteContextInternal, so all five can be passed around as a single object.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Records.Services.Internal.Services.Notes;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class NoteContextInternal : INoteContextInternal
    {
        /// <summary>
        /// Each argument is stored as given with no null check, and the get-only properties cannot
        /// be reassigned after construction.
        /// </summary>
        public NoteContextInternal(ITimeProvider timeProvider,
                                   IEvidenceService evidenceService,
                                   IIncidentRecordsService incidentRecordsService,
                                   ISourceDtoProvider sourceDtoProvider,
                                   ILoggerFactory loggerFactory)
        {
            TimeProvider = timeProvider;
            EvidenceService = evidenceService;
            IncidentRecordsService = incidentRecordsService;
            SourceDtoProvider = sourceDtoProvider;
            LoggerFactory = loggerFactory;
        }

        public ITimeProvider TimeProvider { get; }

        public IEvidenceService EvidenceService { get; }
        public IIncidentRecordsService IncidentRecordsService { get; }
        public ISourceDtoProvider SourceDtoProvider { get; }
        public ILoggerFactory LoggerFactory { get; }
    }
}
