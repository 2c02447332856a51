/*
 * Builds Note models for three cases: a new empty note, a note restored from a saved record, and a
 * note downloaded from the server. It also builds the pending tasks that save or send a note.
 * Every note gets a logger from the note context's logger factory, the context itself, and the
 * note type that the feature service reports as enabled. New and downloaded notes call
 * InitializeLinkStates after construction, while restored notes do not. Save and send tasks come
 * from the injected parameterized factories, with the note as the parameter.
 */
using System;
using System.Linq;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note;
using Pelravel.Responder.App.Services.Internal.Records.PendingTasks;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Internal.Records.Util;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;
using Note = Pelravel.Responder.App.Services.Internal.Records.Model.Note.Note;
using NoteDto = Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Notes;

public class NoteFactory : INoteFactory
{
    private readonly ILocationService _locationService;
    private readonly INoteContextInternal _noteContext;
    private readonly IFeatureService _featureService;
    private readonly IParameterizedFactory<SaveNotePendingTask, INoteInternal> _savePendingTaskFactory;
    private readonly IParameterizedFactory<SendNotePendingTask, INoteInternal> _sendPendingTaskFactory;

    public NoteFactory(
        ILocationService locationService,
        INoteContextInternal noteContext,
        IFeatureService featureService,
        IParameterizedFactory<SaveNotePendingTask, INoteInternal> savePendingTaskFactory,
        IParameterizedFactory<SendNotePendingTask, INoteInternal> sendPendingTaskFactory
        )
    {
        _locationService = locationService;
        _noteContext = noteContext;
        _featureService = featureService;
        _savePendingTaskFactory = savePendingTaskFactory;
        _sendPendingTaskFactory = sendPendingTaskFactory;
    }

    public Note CreateEmpty()
    {
        // A new note is stamped with the last known device location, converted to a note location,
        // or with null when there is none.
        var note = new Note(_noteContext.LoggerFactory.CreateLogger<Note>(), _noteContext, _featureService.GetEnabledNoteType(), GetLastKnownLocation());
        note.InitializeLinkStates();
        return note;
    }

    public Note CreateFromSaved(SavedNote saved)
    {
        // Notes rebuilt from a saved record start as Saved.
        return new Note(_noteContext.LoggerFactory.CreateLogger<Note>(), _noteContext, _featureService.GetEnabledNoteType(), saved, SaveStatus.Saved);
    }

    /**
     * Called when downloading a note from the server.
     */
    public Note CreateFromDownloaded(NoteDto downloaded, DateTimeOffset? expiryDate, string? eTag)
    {
        // The downloaded DTO is wrapped as a SavedNote with a fresh random local id, Sent status,
        // the given expiry and ETag, an empty list, the DTO's tags, the hash of its items, Default,
        // Valid and its attachment ids. Null tags or attachments stay null through the ?.
        // operators.
        var saved = new SavedNote(
            downloaded,
            Guid.NewGuid().ToString(),
            SendStatus.Sent,
            expiryDate,
            eTag,
            [],
            downloaded.Tags?.ToList(),
            downloaded.GetBodyHash(),
            WorkspaceState.Default,
            DeleteStatus.Valid,
            downloaded.Attachments?.Select(a => a.AttachmentId).ToList()
            );
        
        // Unlike restored notes, downloaded notes start as Saved.
        var note = new Note(_noteContext.LoggerFactory.CreateLogger<Note>(), _noteContext, _featureService.GetEnabledNoteType(), saved, SaveStatus.Saved);
        note.InitializeLinkStates();
        return note;
    }

    /// <summary>
    /// Returns null when the location service has no location.
    /// </summary>
    private NoteLocation? GetLastKnownLocation()
    {
        var newestLocation = _locationService.GetLastKnownLocation();

        return newestLocation?.ConvertLocationToDto();
    }

    /// <summary>
    /// The note is passed to the factory as its INoteInternal parameter.
    /// </summary>
    public IPendingTask CreateSavePendingTask(Note note)
    {
        return _savePendingTaskFactory.Create(note);
    }

    public IPendingTask CreateSendPendingTask(Note note)
    {
        return _sendPendingTaskFactory.Create(note);
    }
}
