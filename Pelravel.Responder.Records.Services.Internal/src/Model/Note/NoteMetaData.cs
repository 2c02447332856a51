/*
 * Holds a note's creation time and location and its last-modification time, and turns them into
 * the DTO metadata used for the note. Three constructors all lead to the last one, which defaults
 * the modification time to the creation time. Reads and the update in RecordModification lock on
 * the note's lock. DTO objects come from the context's cached source provider.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Records.Services.Model.Note;
using System;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class NoteMetaData : INoteMetaData
    {
        private readonly INoteInternal _note;
        private readonly INoteContextInternal _noteContext;
        private readonly DateTimeOffset _creationTime;
        private readonly NoteLocation _creationLocation;
        private DateTimeOffset _lastModificationTime;

        public NoteMetaData(INoteInternal note, INoteContextInternal noteContext, NoteLocation? creationLocation = null)
            : this(note, noteContext, noteContext.TimeProvider.GetLocalNow(), default, creationLocation)
        {

        }

        public NoteMetaData(INoteInternal note, INoteContextInternal noteContext, CreationMetadata creation, LastModifiedMetadata lastModified)
            : this(note, noteContext, creation.Time, lastModified.Time, creation.Location)
        {

        }

        public NoteMetaData(INoteInternal note, INoteContextInternal noteContext, DateTimeOffset creationTime, DateTimeOffset lastModificationTime, NoteLocation? creationLocation)
        {
            _note = note;
            _noteContext = noteContext;
            _creationTime = creationTime;
            // A default value means no modification was recorded, so a note created at time T
            // reports T as last modified rather than the zero DateTimeOffset.
            _lastModificationTime = lastModificationTime == default ? creationTime : lastModificationTime;
            _creationLocation = creationLocation;
        }

        public NoteLocation? CreationLocation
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

        /// <summary>
        /// The creation time is readonly and set only in the constructor, so this read needs no
        /// lock.
        /// </summary>
        public DateTimeOffset CreationTime => _creationTime;

        public CreationMetadata ToCreationDto()
        {
            lock (_note.Lock)
            {
                return _noteContext.SourceDtoProvider.GetCachedCreationSource(CreationTime, CreationLocation);
            }
        }

        public LastModifiedMetadata ToLastModifiedDto()
        {
            lock (_note.Lock)
            {
                return _noteContext.SourceDtoProvider.GetCachedSource(LastModificationTime);
            }
        }

        public void RecordModification()
        {
            lock (_note.Lock)
            {
                // The time is taken from the context's TimeProvider, so a test can control it by
                // supplying a different provider.
                _lastModificationTime = _noteContext.TimeProvider.GetLocalNow();
            }
        }
    }
}
