/*
 * Builds Note objects in three ways: a new empty note stamped with the device's last known
 * location, a note rebuilt from a saved record, and a note wrapped around a downloaded gateway
 * note. It also creates the pending tasks that save or send a note. Each Note is given a fresh
 * logger from the shared note context's logger factory, along with the context itself. A
 * downloaded note is first wrapped in a SavedNote and then built with SaveStatus.Downloaded.
 * Creating pending tasks is handed off to the two injected parameterized factories.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Model.Note;
using Pelravel.Responder.Records.Services.Internal.PendingTasks;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Internal.Util;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Note;
using Note = Pelravel.Responder.Records.Services.Internal.Model.Note.Note;

namespace Pelravel.Responder.Records.Services.Internal.Services.Notes;

public class NoteFactory : INoteFactory
{
    private readonly ILocationService _locationService;
    private readonly INoteContextInternal _noteContext;

    private readonly IParameterizedFactory<SaveNotePendingTask, INoteInternal> _savePendingTaskFactory;
    private readonly IParameterizedFactory<SendNotePendingTask, INoteInternal> _sendPendingTaskFactory;

    public NoteFactory(
        ILocationService locationService,
        INoteContextInternal noteContext,
        IParameterizedFactory<SaveNotePendingTask, INoteInternal> savePendingTaskFactory,
        IParameterizedFactory<SendNotePendingTask, INoteInternal> sendPendingTaskFactory)
    {
        _locationService = locationService;
        _noteContext = noteContext;
        _savePendingTaskFactory = savePendingTaskFactory;
        _sendPendingTaskFactory = sendPendingTaskFactory;
    }

    public Note CreateEmpty()
    {
        // The location argument is null when the location service has no fix, and the note then
        // starts with no location.
        var noteInternal = new Note(_noteContext.LoggerFactory.CreateLogger<INote>(), _noteContext, GetLastKnownLocation());

        // Runs for empty and downloaded notes, but CreateFromSaved does not call it.
        noteInternal.InitializeLinkStates();

        return noteInternal;
    }

    public Note CreateFromSaved(SavedNote saved)
    {
        return new Note(_noteContext.LoggerFactory.CreateLogger<INote>(), _noteContext, saved, SaveStatus.Saved);
    }

    public Note CreateFromDownloaded(Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note downloaded, DateTimeOffset? expiryDate, string? eTag)
    {
        // The downloaded note gets a newly generated Guid string as its local identifier and is
        // marked sent, current and not deleted. It starts with an empty link list. Tags are copied
        // into a new list, or stay null when the download has none. The body hash is computed from
        // the downloaded content.
        var saved = new SavedNote(
            downloaded,
            Guid.NewGuid().ToString(),
            SendStatus.Sent,
            expiryDate,
            eTag,
            new List<SavedNoteLink>(),
            downloaded.Tags?.ToList(),
            downloaded.GetBodyHash(),
            WorkspaceState.Current,
            DeleteStatus.NotDeleted);

        var noteInternal = new Note(_noteContext.LoggerFactory.CreateLogger<INote>(), _noteContext, saved, SaveStatus.Downloaded);

        noteInternal.InitializeLinkStates();

        return noteInternal;
    }

    /// <summary>
    /// Returns null when no location is known. Otherwise it converts the location with
    /// ConvertLocationToDto, which throws if the position source is not one it maps.
    /// </summary>
    private NoteLocation? GetLastKnownLocation()
    {
        var lastKnownLocation= _locationService.GetLastKnownLocation();
        if (lastKnownLocation == null) return null;

        return lastKnownLocation.ConvertLocationToDto();
    }

    public IPendingTask CreateSavePendingTask(Note note)
    {
        // The Note is passed to the task factory as its INoteInternal parameter, and the send
        // factory below works the same way.
        return _savePendingTaskFactory.Create(note);
    }

    public IPendingTask CreateSendPendingTask(Note note)
    {
        return _sendPendingTaskFactory.Create(note);
    }
}
