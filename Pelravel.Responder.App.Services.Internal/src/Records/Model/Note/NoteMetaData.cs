/*
 * Holds a note's creation time, creation location and last modification time. The mutable values
 * are guarded by the owning note's lock, so reads and updates stay consistent with other edits to
 * that note. All three constructors end in the last one: one for a note made now on the device,
 * one for a note rebuilt from server creation and last-modified records, and one taking explicit
 * values. The stored values are turned back into gateway records through the context's source
 * provider.
 */
using Pelravel.Responder.App.Services.Records.Model.Note;
using GatewayNoteSource = Pelravel.Responder.Core.GatewayClients.Generated.Notes.NoteLocation;
using GatewayNoteSourceLastModified = Pelravel.Responder.Core.GatewayClients.Generated.Notes.LastModifiedMetadata;
using GatewayNoteSourceCreated = Pelravel.Responder.Core.GatewayClients.Generated.Notes.CreationMetadata;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class NoteMetaData : INoteMetaData
{
    private readonly INoteInternal _note;
    private readonly INoteContextInternal _noteContext;
    private DateTimeOffset _lastModificationTime;
    /// <summary>
    /// Read-only after construction, so CreationTime returns it without taking the lock.
    /// </summary>
    private readonly DateTimeOffset _creationTime;

    private readonly GatewayNoteSource? _creationLocation;

    public GatewayNoteSource? CreationLocation
    {
        get
        {
            lock (_note.Lock)
            {
                return _creationLocation;
            }
        }
    }

    public DateTimeOffset LastModificationTime
    {
        get
        {
            lock (_note.Lock)
            {
                return _lastModificationTime;
            }
        }
    }

    public DateTimeOffset CreationTime => _creationTime;

    /// <summary>
    /// For a new local note the creation time is the context clock's local now, and passing default
    /// for the last-modified time makes it equal the creation time.
    /// </summary>
    public NoteMetaData(INoteInternal note, INoteContextInternal noteContext, GatewayNoteSource? creationLocation = null) : this(note, noteContext, noteContext.TimeProvider.GetLocalNow(), default, creationLocation)
    {
    }

    public NoteMetaData(INoteInternal note, INoteContextInternal noteContext, GatewayNoteSourceCreated creation, GatewayNoteSourceLastModified lastModified) : this(note, noteContext, creation.Time, lastModified.Time, creation.Location)
    {
    }

    public NoteMetaData(INoteInternal note, INoteContextInternal noteContext, DateTimeOffset creationTime, DateTimeOffset lastModificationTime, GatewayNoteSource? creationLocation)
    {
        _note = note;
        _noteContext = noteContext;
        _creationTime = creationTime;
        // A default last-modified value falls back to the creation time, so a note with no
        // recorded modification reports its creation time as last modified.
        _lastModificationTime = lastModificationTime == default ? creationTime : lastModificationTime;
        _creationLocation = creationLocation;
    }

    public GatewayNoteSourceCreated ToCreationDto()
    {
        lock (_note.Lock)
        {
            return _noteContext.SourceDtoProvider.GetCachedCreationSource(_creationTime, _creationLocation);
        }
    }
    
    public GatewayNoteSourceLastModified ToLastModifiedDto()
    {
        lock (_note.Lock)
        {
            return _noteContext.SourceDtoProvider.GetCachedSource(_lastModificationTime);
        }
    }
    
    public void RecordModification()
    {
        lock (_note.Lock)
        {
            _lastModificationTime = _noteContext.TimeProvider.GetLocalNow();
        }
    }
}
