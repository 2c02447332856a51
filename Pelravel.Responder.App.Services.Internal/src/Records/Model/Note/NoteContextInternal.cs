/*
 * Bundles the clock, evidence, incident-record, source-DTO and logging services that note code
 * needs into one object. Each service is captured once from the primary constructor and exposed
 * through a get-only property.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Internal.Records.Services.Notes;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

/// <summary>
/// The properties never change after construction, so every holder of this context sees the same
/// service instances.
/// </summary>
public class NoteContextInternal(
    ITimeProvider timeProvider,
    IEvidenceService evidenceService,
    IIncidentRecordsService incidentRecordsService,
    ISourceDtoProvider sourceDtoProvider,
    ILoggerFactory loggerFactory
) : INoteContextInternal
{
    public ITimeProvider TimeProvider { get; } = timeProvider;
    public IEvidenceService EvidenceService { get; } = evidenceService;
    public IIncidentRecordsService IncidentRecordsService { get; } = incidentRecordsService;
    public ISourceDtoProvider SourceDtoProvider { get; } = sourceDtoProvider;
    public ILoggerFactory LoggerFactory { get; } = loggerFactory;
}
