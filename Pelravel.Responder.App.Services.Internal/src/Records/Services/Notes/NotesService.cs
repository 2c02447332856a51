/*
 * Holds every loaded note in memory under two keys: the client id for lookups and observers, and
 * the server id for matching server events and downloads. LoadProvisioningAwareAsync fills both
 * caches from the repository and skips sent notes that are past expiry. Every note set up here
 * gets a save task and a send task queued, each on its own runner. Server events and downloads
 * find a note by server id and change it under a single lock, then wait outside the lock until the
 * note is saved. UnloadAsync stops editing, flushes ready saves and empties both caches.
 */
using System.Reactive.Disposables;
using DynamicData;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.App.Services.Internal.Records.Context;
using Pelravel.Responder.App.Services.Internal.Records.Distribution;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Storage.Repositories;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using DownloadedNote = Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Notes;

public class NotesService : INotesService, IDownloadedNoteHandler, ISessionAware
{
  private readonly IPendingTaskRunner _saveRunner;
  private readonly IPendingTaskRunner _sendRunner;

  private readonly ILogger<NotesService> _logger;
  private readonly ISavedNoteRepository _repository;
  private readonly INoteFactory _noteFactory;
  private readonly IFeatureService _featureService;
  private readonly ITimeProvider _timeProvider;

  /// <summary>
  /// Admits one caller at a time; methods ending in Unsafe expect the caller to already hold it.
  /// </summary>
  private readonly SemaphoreSlim _noteLock = new(1, 1);
  /// <summary>
  /// Observable cache keyed by ClientId; it and _notesById hold the same notes that are not
  /// deleted.
  /// </summary>
  private readonly SourceCache<Note, string> _notesByClientId = new(e => e.ClientId);
  /// <summary>
  /// Keyed by ServerId, so a note must be re-keyed here whenever its ServerId changes.
  /// </summary>
  private readonly IDictionary<string, Note> _notesById = new Dictionary<string, Note>();

  public NotesService(ILogger<NotesService> logger, ISavedNoteRepository repository, INoteFactory noteFactory,
    IFeatureService featureService, IPendingTaskRunnerFactory pendingTaskRunnerFactory,
    IOptions<NotesSettings> settingsOptions, ITimeProvider timeProvider)
  {
    _logger = logger;
    _repository = repository;
    _noteFactory = noteFactory;
    _featureService = featureService;
    _timeProvider = timeProvider;
    SyncStatus = new NoteServiceSyncSummary(this);
    
    var settings = settingsOptions.Value;
    _saveRunner = pendingTaskRunnerFactory.Create(settings.SaveRunner);
    _sendRunner = pendingTaskRunnerFactory.Create(settings.SendRunner);
  }

  public Task<INote?> GetNoteAsync(string id)
  {
    return _noteLock.RunAsync(() => GetNoteAsyncUnsafe(id));
  }

  public Task<INote?> GetNoteByServerIdAsync(string id)
  {
    return _noteLock.RunAsync(() => GetNoteByServerIdAsyncUnsafe(id));
  }

  public INote? LatestNote { get; private set; }

  private INote? GetNoteAsyncUnsafe(string id)
  {
    var item = _notesByClientId.Lookup(id);
    return item.HasValue ? item.Value : null;
  }

  private INote? GetNoteByServerIdAsyncUnsafe(string id)
  {
    return _notesById.TryGetValue(id, out var note) ? note : null;
  }

  private Task<Note?> ProcessNoteWithServerIdAsync(string id, Action<Note> action)
  {
    return _noteLock.RunAsync(() => ProcessNoteWithServerIdUnsafe(id, action));
  }

  /// <summary>
  /// Runs the action under the caller's lock and returns null for an unknown id, which lets
  /// WaitForSaveAsync skip the wait.
  /// </summary>
  private Note? ProcessNoteWithServerIdUnsafe(string id, Action<Note> action)
  {
    if (_notesById.TryGetValue(id, out var note))
    {
      action(note);
    }

    return note;
  }

  public async Task HandleServerAccessDeniedAsync(string id, CancellationToken cancellationToken)
  {
    var noteForSaving = await ProcessNoteWithServerIdAsync(id, note => { note.HandleServerAccessDenied(); });
    await WaitForSaveAsync(noteForSaving, cancellationToken);
  }

  public async Task HandleServerDeleteAsync(string id, CancellationToken cancellationToken)
  {
    var noteForSaving = await ProcessNoteWithServerIdAsync(id, DeletedFromServer);
    await WaitForSaveAsync(noteForSaving, cancellationToken);
  }

  private void DeletedFromServer(Note note)
  {
    // Handling the delete may give the note a new ServerId; the index entry is moved only when it
    // did.
    var originalServerId = note.ServerId;
    note.HandleDeletedFromServer();
    if (note.ServerId != originalServerId)
    {
      HandleServerIdChange(originalServerId, note);
    }
  }

  private async Task WaitForSaveAsync(Note? note, CancellationToken cancellationToken)
  {
    if (note != null)
    {
      await note.WaitUntilSavedAsync(cancellationToken);
    }
  }


  public IEnumerable<INote> GetAllNotes()
  {
    return _notesByClientId.Items;
  }

  public ISyncStatusAggregator SyncStatus { get; }

  public IObservable<IChangeSet<INote, string>> ConnectToNoteChanges()
  {
    // Each change is cast to INote, so observers also see the removals made when a note is
    // deleted.
    return _notesByClientId.Connect().Transform(e => e as INote);
  }

  public INote CreateNote()
  {
    return _noteLock.Run(CreateNewNoteUnsafe);
  }

  private INote CreateNewNoteUnsafe()
  {
    var note = _noteFactory.CreateEmpty();
    SetupNewNote(note);
    return note;
  }

  private void LoadSavedNoteUnsafe(SavedNote savedNote)
  {
    var note = _noteFactory.CreateFromSaved(savedNote);
    SetupNewNote(note);
  }

  private void SetupNewNote(Note note)
  {
    // A note that is already deleted is kept out of both caches and gets no delete handler, yet it
    // can still become LatestNote and still gets its save and send tasks queued below.
    if (note.DeleteStatus == DeleteStatus.Valid)
    {
      _notesById[note.ServerId] = note;
      _notesByClientId.Edit(updater => { updater.AddOrUpdate(note); });

      note.DeleteStatusChanged += NoteOnDeleteStatusChanged;
    }

    // Only a strictly later CreationTime replaces LatestNote; of two notes both created at 10:00,
    // the first one set up stays.
    if (LatestNote == null || note.MetaData.CreationTime > LatestNote.MetaData.CreationTime)
    {
      LatestNote = note;
    }

    _saveRunner.Add(_noteFactory.CreateSavePendingTask(note));
    _sendRunner.Add(_noteFactory.CreateSendPendingTask(note));
  }

  public Task OnPendingNoteDownloadAsync(string id)
  {
    return ProcessNoteWithServerIdAsync(id, note => { note.PendingUpdate(); });
  }

  public Task OnErrorDownloadingAsync(string id)
  {
    return ProcessNoteWithServerIdAsync(id, note => { note.ErrorDownloadingUpdate(); });
  }

  public async Task HandleDownloadedNoteAsync(DownloadedNote noteDto, DateTimeOffset? dateTimeOffset, string? eTag,
    CancellationToken cancellationToken)
  {
    await _featureService.WaitUntilFeaturesAvailableAsync(cancellationToken);

    // A failed update re-keys the existing note and the loop tries again. If that note's ServerId
    // moved away from noteDto.Id, the next pass finds nothing under that id and creates a new note
    // from the download.
    var updateComplete = false;
    while (!updateComplete)
    {
      Note? updatedNote = null;
      // The lock is held only for the lookup and the update; the wait for the save happens after
      // it is released.
      _noteLock.Run(() =>
      {
        updateComplete = TryHandleDownloadedNoteUnsafe(noteDto, dateTimeOffset, eTag, out updatedNote);
      });
      await WaitForSaveAsync(updatedNote, cancellationToken);
    }
  }


  private bool TryHandleDownloadedNoteUnsafe(DownloadedNote noteDto, DateTimeOffset? dateTimeOffset, string? eTag,
    out Note? updatedNote)
  {
    if (_notesById.TryGetValue(noteDto.Id, out updatedNote))
    {
      return TryUpdateExistingNoteFromServer(updatedNote, noteDto, eTag);
    }

    updatedNote = CreateNewNoteFromServer(noteDto, dateTimeOffset, eTag);
    return true;
  }

  private bool TryUpdateExistingNoteFromServer(Note noteModel, DownloadedNote noteDto, string? eTag)
  {
    if (noteModel.TryUpdateFromServer(noteDto, eTag))
    {
      return true;
    }

    HandleServerIdChange(noteDto.Id, noteModel);
    return false;
  }

  private Note CreateNewNoteFromServer(DownloadedNote noteDto, DateTimeOffset? dateTimeOffset, string? eTag)
  {
    var note = _noteFactory.CreateFromDownloaded(noteDto, dateTimeOffset, eTag);
    SetupNewNote(note);
    return note;
  }

  /// <summary>
  /// Add throws if another note already holds the new ServerId; when the id is unchanged, the note
  /// is simply re-inserted under it.
  /// </summary>
  private void HandleServerIdChange(string oldId, Note noteModel)
  {
    _notesById.Remove(oldId);
    _notesById.Add(noteModel.ServerId, noteModel);
  }


  public async Task LoadProvisioningAwareAsync(CancellationToken token)
  {
    var savedNotes = (await _repository.GetAllAsync()).ToList();

    var now = _timeProvider.GetUtcNow();

    // Only sent notes are dropped: a sent note expiring at 09:00 counts as expired when now is
    // 09:00, while an unsent note past expiry is still loaded.
    bool IsExpired(SavedNote item) => item.ExpiryDate <= now && item.SendStatus == SendStatus.Sent;

    var expiredNotes = savedNotes.Where(IsExpired)
      .ToList();
    // When nothing expired, the repository's list is used as is instead of being filtered again.
    var validNotes = expiredNotes.Any() ? savedNotes.Where(item => !IsExpired(item)).ToList() : savedNotes;
    // All valid notes are set up in one hold of the lock, so no other locked operation runs
    // between them.
    await _noteLock.RunAsync(() => { validNotes.ForEach(LoadSavedNoteUnsafe); }, token);

    // Expired notes are never loaded; once the valid ones are set up, they are removed from the
    // repository concurrently.
    await Task.WhenAll(expiredNotes.Select(ExpireNoteAsync).ToList());
  }

  public void LoadingComplete()
  {
    // Runs InitializeLinkStates on several threads at once, outside the note lock.
    Parallel.ForEach(_notesByClientId.Items, note => { note.InitializeLinkStates(); });
  }

  public async Task UnloadAsync()
  {
    // Editing is stopped first; then every ready save runs with no cancellation before the save
    // runner is cleared.
    CleanupNotes();

    //Attempt to save data fora bit. 
    await _saveRunner.ExecuteAllReadyAsync(CancellationToken.None);
    _saveRunner.Clear();


    //Clear Everything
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
    if (sender is not Note note)
    {
      return;
    }

    // Locally or remotely deleted notes leave both caches but keep their handler. A later Deleted
    // status therefore still reaches this method, which then calls OnDeleted and disposes the
    // note.
    if (note.DeleteStatus == DeleteStatus.Deleted || note.DeleteStatus == DeleteStatus.DeletedServer)
    {
      //Cleanup local cache but leave local storage. cleanup in the send/save methods
      _notesById.Remove(note.ServerId);
      _notesByClientId.Remove(note.ClientId);
    }

    if (note.DeleteStatus == DeleteStatus.Deleted)
    {
      note.OnDeleted();
      DisposeNote(note);
    }
  }

  private void CleanupNotes()
  {
    _notesByClientId.Items.ForEach(note => { note.StopEditing(); });
  }

  private void DisposeNote(Note note)
  {
    note.DeleteStatusChanged -= NoteOnDeleteStatusChanged;
    note.Dispose();
  }
}
