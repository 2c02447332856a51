/*
 * Holds every note in memory under two keys: a plain dictionary by server id and a SourceCache by
 * client id that feeds change streams to callers. Methods whose names end in Unsafe expect the
 * single-slot semaphore to be held already; public entry points take it before calling them. Notes
 * are built by the note factory from scratch, from storage or from downloads, and each one gets a
 * save and a send pending task. LoadAsync fills the indexes from the repository and drops expired
 * notes, and UnloadAsync stops edits, flushes saves and disposes everything.
 */
using System.Reactive.Subjects;
using DynamicData;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Task;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Internal.Context;
using Pelravel.Responder.Records.Services.Internal.Distribution;
using Pelravel.Responder.Records.Services.Internal.Model.Note;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Note;
using note = Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note;
using IPendingTaskRunner = Pelravel.Responder.Infrastructure.PendingTask.Runner.IPendingTaskRunner;

namespace Pelravel.Responder.Records.Services.Internal.Services.Notes;

public class NotesService : INotesService, IDownloadedNoteHandler, ISessionAware
{
    /// <summary>
    /// Binary semaphore serialising access to both note indexes and LatestNote.
    /// </summary>
    private readonly SemaphoreSlim _noteLock = new SemaphoreSlim(1, 1);
    private readonly IPendingTaskRunner _saveRunner;
    private readonly IPendingTaskRunner _sendRunner;
    private readonly Microsoft.Extensions.Logging.ILogger<NotesService> _logger;
    private readonly ISavedNoteRepository _repository;
    /// <summary>
    /// Keyed by ServerId; must be re-keyed through HandleServerIdChange whenever a note's ServerId
    /// changes.
    /// </summary>
    private readonly IDictionary<string, Note> _notesById = new Dictionary<string, Note>();
    private readonly SourceCache<Note, string> _notesByClientId = new SourceCache<Note, string>(e => e.ClientId);
    private readonly INoteFactory _noteFactory;

    public NotesService(Microsoft.Extensions.Logging.ILogger<NotesService> logger, ISavedNoteRepository repository, INoteFactory noteFactory,
        Pelravel.Responder.Infrastructure.PendingTask.Runner.IPendingTaskRunnerFactory pendingTaskRunnerFactory, IOptions<NotesSettings> settingsOptions)
    {
        _logger = logger;
        _repository = repository;
        _noteFactory = noteFactory;
        SyncStatus = new NoteServiceSyncSummary(this);
        var settings = settingsOptions.Value;
        _saveRunner = pendingTaskRunnerFactory.Create(settings.SaveRunner);
        _sendRunner = pendingTaskRunnerFactory.Create(settings.SendRunner);
    }

    public async Task<INote?> GetNoteAsync(string id) => await _noteLock.RunAsync(() => GetNoteAsyncUnsafe(id));

    public async Task<INote?> GetNoteByServerIdAsync(string id) => await _noteLock.RunAsync(() => GetNoteByServerIdAsyncUnsafe(id));

    /// <summary>
    /// Most recently created note by metadata creation time, whether or not it is included in the
    /// indexes.
    /// </summary>
    public INote? LatestNote { get; private set; }

    private INote? GetNoteAsyncUnsafe(string id)
    {
        var lookup = _notesByClientId.Lookup(id);
        return lookup.HasValue ? lookup.Value : null;
    }

    private INote? GetNoteByServerIdAsyncUnsafe(string id)
    {
        return _notesById.TryGetValue(id, out var note) ? note : null;
    }

    private async Task<Note?> ProcessNoteWithServerIdAsync(string id, Action<Note> action) => await _noteLock.RunAsync(() => ProcessNoteWithServerIdUnsafe(id, action));

    /// <summary>
    /// Returns null when the id is unknown, since TryGetValue leaves the out value at its default;
    /// the action then does not run.
    /// </summary>
    private Note? ProcessNoteWithServerIdUnsafe(string id, Action<Note> action)
    {
        if (_notesById.TryGetValue(id, out var noteModel))
        {
            action(noteModel);
        }
        return noteModel;
    }

    /// <summary>
    /// The save wait happens after the lock is released, so other note operations are not blocked
    /// while the note saves.
    /// </summary>
    public async Task HandleServerDeleteAsync(string id, CancellationToken cancellationToken)
    {
        var note = await ProcessNoteWithServerIdAsync(id, DeletedFromServer);
        await WaitForSave(note, cancellationToken);
    }

    /// <summary>
    /// Marking the note deleted can change its ServerId, so the old key is captured first and the
    /// dictionary re-keyed only when it differs.
    /// </summary>
    private void DeletedFromServer(Note note)
    {
        var oldId = note.ServerId;
        note.DeletedFromServer();
        if (note.ServerId != oldId)
        {
            HandleServerIdChange(oldId, note);
        }
    }

    private async Task WaitForSave(Note? note, CancellationToken cancellationToken)
    {
        if (note != null) await note.WaitUntilSavedAsync(cancellationToken);
    }

    public IEnumerable<INote> GetAllNotes() => _notesByClientId.Items;

    public ISyncStatusAggregator SyncStatus { get; }

    public IObservable<IChangeSet<INote, string>> ConnectToNoteChanges() => _notesByClientId.Connect().Transform(e => (INote)e);

    /// <summary>
    /// Uses the synchronous Run on the semaphore, so the caller blocks until the lock is free.
    /// </summary>
    public INote CreateNote() => _noteLock.Run(CreateNewNoteUnsafe);

    private INote CreateNewNoteUnsafe()
    {
        var note = _noteFactory.CreateEmpty();
        SetupNewNote(note);
        return note;
    }

    private void LoadSavedNoteUnsafe(SavedNote savedNote)
    {
        var model = _noteFactory.CreateFromSaved(savedNote);
        SetupNewNote(model);
    }

    /// <summary>
    /// Only notes whose DeleteStatus is Included enter the indexes and get the delete handler;
    /// excluded notes still count towards LatestNote and still receive save and send tasks. With
    /// creation times 10:00 and then 09:00, LatestNote stays on the 10:00 note; an equal time keeps
    /// the earlier one.
    /// </summary>
    private void SetupNewNote(Note model)
    {
        if (model.DeleteStatus == DeleteStatus.Included)
        {
            _notesById[model.ServerId] = model;
            _notesByClientId.Edit(updater => updater.AddOrUpdate(model));
            model.DeleteStatusChanged += NoteOnDeleteStatusChanged;
        }
        if (LatestNote is null || model.MetaData.CreationTime > LatestNote.MetaData.CreationTime) LatestNote = model;
        _saveRunner.Add(_noteFactory.CreateSavePendingTask(model));
        _sendRunner.Add(_noteFactory.CreateSendPendingTask(model));
    }

    public Task OnPendingNoteDownloadAsync(string id) => ProcessNoteWithServerIdAsync(id, note => note.PendingUpdate());

    public Task OnErrorDownloadingAsync(string id) => ProcessNoteWithServerIdAsync(id, note => note.ErrorDownloadingUpdate());

    /// <summary>
    /// Loops until an attempt reports completion, waiting for the affected note's save outside the
    /// lock between attempts.
    /// </summary>
    public async Task HandleDownloadedNoteAsync(note noteDto, DateTimeOffset? dateTimeOffset, string eTag, CancellationToken cancellationToken)
    {
        var updateComplete = false;
        while (!updateComplete)
        {
            Note? updatedNote = null;

            await _noteLock.RunAsync(() => updateComplete = TryHandleDownloadedNoteUnsafe(noteDto, dateTimeOffset, eTag, out updatedNote));
            await WaitForSave(updatedNote, cancellationToken);
        }
    }

    /// <summary>
    /// True when the note was new or the existing one accepted the update; false asks the caller to
    /// try again.
    /// </summary>
    private bool TryHandleDownloadedNoteUnsafe(note noteDto, DateTimeOffset? dateTimeOffset, string eTag, out Note? updatedNote)
    {
        if (_notesById.TryGetValue(noteDto.Id, out updatedNote))
        {
            return TryUpdateExistingNoteFromServer(updatedNote, noteDto, eTag);
        }
        updatedNote = CreateNewNoteFromServer(noteDto, dateTimeOffset, eTag);
        return true;
    }

    /// <summary>
    /// A rejected update re-keys the note from the downloaded id to its current ServerId. If that
    /// differs, say the DTO id is A and the note's ServerId is now B, the next attempt finds no
    /// note under A and creates a new note from the download; if it is the same, the next attempt
    /// retries the same note.
    /// </summary>
    private bool TryUpdateExistingNoteFromServer(Note noteModel, note noteDto, string eTag)
    {
        if (noteModel.TryUpdateFromServer(noteDto, eTag))
        {
            return true;
        }
        HandleServerIdChange(noteDto.Id, noteModel);
        return false;
    }

    private Note CreateNewNoteFromServer(note noteDto, DateTimeOffset? dateTimeOffset, string eTag)
    {
        var model = _noteFactory.CreateFromDownloaded(noteDto, dateTimeOffset, eTag);
        SetupNewNote(model);
        return model;
    }


    private void HandleServerIdChange(string oldId, Note noteModel)
    {
        _notesById.Remove(oldId);
        _notesById.Add(noteModel.ServerId, noteModel);
    }

    /// <summary>
    /// A note expires when its ExpiryDate is at or before now; a null ExpiryDate never compares as
    /// expired. When nothing has expired the full list is reused without filtering. Valid notes
    /// load under the lock, and expired ones are then removed from the repository concurrently,
    /// outside the lock.
    /// </summary>
    public async Task LoadAsync()
    {
        var savedNotes = (await _repository.GetAllAsync()).ToList();
        var now = DateTimeOffset.Now;
        var expiredNotes = savedNotes.Where(item => item.ExpiryDate <= now).ToList();
        var validNotes = expiredNotes.Any() ? savedNotes.Where(item => item.ExpiryDate is null || item.ExpiryDate > now).ToList() : savedNotes;

        await _noteLock.RunAsync(() => validNotes.ForEach(LoadSavedNoteUnsafe));
        await Task.WhenAll(expiredNotes.Select(ExpireNoteAsync));
    }

    /// <summary>
    /// Runs in parallel over a snapshot of the cached notes, without taking the note lock.
    /// </summary>
    public void LoadingComplete()
    {
        Parallel.ForEach(_notesByClientId.Items, note => note.InitializeLinkStates());
    }

    /// <summary>
    /// Edits are stopped first so the save runner then flushes final content; the send runner is
    /// left untouched.
    /// </summary>
    public async Task UnloadAsync()
    {
        CleanupNotes();

        await _saveRunner.ExecuteAllReadyAsync(CancellationToken.None);
        _saveRunner.Clear();

        _notesByClientId.Items.ForEach(DisposeNote);
        _notesByClientId.Clear();
        _notesById.Clear();
        LatestNote = null;
    }

    private async Task ExpireNoteAsync(SavedNote note)
    {
        await _repository.RemoveAsync(note.ClientId);
    }

    private void NoteOnDeleteStatusChanged(object? sender, EventArgs e)
    {
        // Deleted and ServerDeleted notes leave both indexes but stay subscribed, so a later
        // FullyDeleted change can still dispose them. A FullyDeleted note is no longer in the
        // cache, so UnloadAsync would not reach it and only this handler disposes it.
        if (sender is not Note model) return;
        if (model.DeleteStatus is DeleteStatus.Deleted or DeleteStatus.ServerDeleted)
        {
            _notesById.Remove(model.ServerId);
            _notesByClientId.Remove(model.ClientId);
        }
        if (model.DeleteStatus == DeleteStatus.FullyDeleted)
        {
            model.OnDeleted();
            DisposeNote(model);
        }
    }

    private void CleanupNotes()
    {
        _notesByClientId.Items.ForEach(note => note.StopEditing());
    }

    private void DisposeNote(Note note)
    {
        note.DeleteStatusChanged -= NoteOnDeleteStatusChanged;
        note.Dispose();
    }
}
