/*
 * Holds one evidence item's identity, timing, import details, content link and playing/selected
 * flags behind a single lock, and announces changes to registered listeners and to the
 * StateChanged and MetaDataChanged events. Each setter goes through a compare-and-assign helper
 * that updates under _lock and raises notifications only after the lock is released, and only when
 * the value differs. The same lock object is handed to Representations and
 * EvidenceItemSyncSummary, so all three read and write under one guard. Lifecycle methods move
 * State between capturing, uploading and containing content, and the upload monitor's own
 * StateChanged is relayed to listeners separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Upload;
using Pelravel.Responder.Core.Media.Internal.Utils;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using EvidenceUploadStage = Pelravel.Responder.Core.Media.Upload.EvidenceUploadStage;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base
{
    public class EvidenceItem : IInternalEvidenceItem
    {
        private readonly EvidenceType _evidenceType;
        private bool _obsoleteRequested;
        private readonly Representations _representations;
        private bool _contentLinkCheckRequired;
        private string _evidenceId;
        private DateTimeOffset? _startTime;
        private DateTimeOffset? _endTime;
        private string _contentType;
        private string _id;
        private Uri _contentLink;
        private string _originalFileName;
        private DateTimeOffset? _importTime;
        private FileAttachmentSource? _source;
        private IEnumerable<ILocation> _locations;

        /// <summary>
        /// Maps each listener to how many times it has been registered, so a listener registered
        /// twice needs two unregistrations before it stops being notified.
        /// </summary>
        private readonly Dictionary<IEvidenceStateChangedListener, int>
            _stateChangedListeners;

        private EvidenceState _state;
        private bool _isPlaying;
        private bool _isSelected;
        private readonly UploadMonitor _uploadMonitor;
        private readonly ISyncStatusSummary _syncSummary;
        /// <summary>
        /// Protected and shared: the constructor passes this same object to Representations and the
        /// sync summary, so holding it through any of them excludes the others.
        /// </summary>
        protected readonly object _lock = new object();

        public EvidenceItem(string id, EvidenceType evidenceType)
        {
            _id = id;
            _evidenceType = evidenceType;
            _uploadMonitor = new UploadMonitor();
            // Representations uses this item's lock rather than its own, so representation flags
            // and item fields change under one guard.
            _representations = new Representations(_lock);
            _stateChangedListeners =
                new Dictionary<IEvidenceStateChangedListener, int>();
            // Created after _id and _uploadMonitor are assigned, because the summary's constructor
            // reads Id, subscribes to UploadMonitor.StateChanged and computes an initial status
            // from State and the monitor.
            _syncSummary = new EvidenceItemSyncSummary(this, _lock);
            // Monitor changes go to listeners' UploadMonitorStateChanged only, not to
            // OnStateChanged or the StateChanged event.
            _uploadMonitor.StateChanged += UploadMonitorOnStateChanged;
        }

        public string Id
        {
            get
            {
                lock (_lock)
                {
                    return _id;
                }
            }
        }

        public EvidenceState State
        {
            get
            {
                lock (_lock)
                {
                    return _state;
                }
            }
            private set { UpdateAndFireIfChangedStatus(ref _state, value); }
        }

        public bool IsPlaying
        {
            get
            {
                lock (_lock)
                {
                    return _isPlaying;
                }
            }
            private set { UpdateAndFireIfChangedStatus(ref _isPlaying, value); }
        }

        public bool IsSelected
        {
            get
            {
                lock (_lock)
                {
                    return _isSelected;
                }
            }
            private set { UpdateAndFireIfChangedStatus(ref _isSelected, value); }
        }

        public event EventHandler StateChanged;
        public event EventHandler MetaDataChanged;

        public Pelravel.Responder.Core.Media.Upload.IUploadMonitor UploadMonitor
        {
            get
            {
                lock (_lock)
                {
                    return _uploadMonitor;
                }
            }
        }

        public Pelravel.Responder.Core.Media.Internal.Upload.IUploadMonitorInternal
            UploadMonitorInternal
        {
            get
            {
                lock (_lock)
                {
                    return _uploadMonitor;
                }
            }
        }

        public Pelravel.Responder.Core.Media.Evidence.IEvidenceRepresentations
            EvidenceRepresentations => _representations;

        public IInternalEvidenceRepresentations InternalEvidenceRepresentations =>
            _representations;

        public string ContentType
        {
            get
            {
                lock (_lock)
                {
                    return _contentType;
                }
            }
        }

        public EvidenceType EvidenceType
        {
            get
            {
                lock (_lock)
                {
                    return _evidenceType;
                }
            }
        }

        public DateTimeOffset? StartTime
        {
            get
            {
                lock (_lock)
                {
                    return _startTime;
                }
            }
            // Start and end time changes raise both state-changed and metadata-changed
            // notifications, unlike State or ContentLink, which raise state-changed only.
            set { UpdateAndFireIfChangedStatusAndMeta(ref _startTime, value); }
        }

        public DateTimeOffset? EndTime
        {
            get
            {
                lock (_lock)
                {
                    return _endTime;
                }
            }
            set { UpdateAndFireIfChangedStatusAndMeta(ref _endTime, value); }
        }

        public TimeSpan? Duration
        {
            get
            {
                lock (_lock)
                {
                    // Lifted subtraction gives null if either time is null; a start at 10:00 and
                    // an end at 10:05 give five minutes. The nested getters take _lock again,
                    // which Monitor allows on the same thread.
                    return EndTime - StartTime;
                }
            }
        }

        public string OriginalFileName
        {
            get
            {
                lock (_lock)
                {
                    return _originalFileName;
                }
            }
        }

        public DateTimeOffset? ImportTime
        {
            get
            {
                lock (_lock)
                {
                    return _importTime;
                }
            }
        }

        public FileAttachmentSource? Source
        {
            get
            {
                lock (_lock)
                {
                    return _source;
                }
            }
        }

        public ISyncStatusSummary SyncSummary
        {
            get
            {
                lock (_lock)
                {
                    return _syncSummary;
                }
            }
        }

        public string EvidenceId
        {
            get
            {
                lock (_lock)
                {
                    return _evidenceId;
                }
            }
        }

        public Uri ContentLink
        {
            get
            {
                lock (_lock)
                {
                    return _contentLink;
                }
            }
            // A different link raises state-changed only; metadata listeners are not told.
            set { UpdateAndFireIfChangedStatus(ref _contentLink, value); }
        }

        public bool EvidenceIdAvailable
        {
            get
            {
                lock (_lock)
                {
                    return EvidenceIdAvailableUnsafe();
                }
            }
        }

        /// <summary>
        /// Merges incoming values: the comparison decides whether metadata-changed fires, but each
        /// ??= only fills a field that is still null, so an evidence id, time or content type that
        /// is already set is kept even when the incoming value differs.
        /// </summary>
        public void UpdateFromDto(string evidenceId, DateTimeOffset? startTime = null,
            DateTimeOffset? endTime = null, string contentType = null)
        {
            UpdateMetaData(() =>
            {
                // These property reads re-enter _lock, already held by UpdateMetaData on this
                // thread.
                if (EvidenceId != evidenceId
                    || EndTime != endTime
                    || StartTime != startTime
                    || ContentType != contentType)
                {
                    _evidenceId ??= evidenceId;
                    _endTime ??= endTime;
                    _startTime ??= startTime;
                    _contentType ??= contentType;

                    return true;
                }

                return false;
            });

            // Once an evidence id is present, whether just filled or set earlier, State becomes
            // ContainsContent.
            if (EvidenceIdAvailable) State = EvidenceState.ContainsContent;
            else if (_uploadMonitor == null) State = EvidenceState.Empty;
        }

        /// <summary>
        /// importTime is always overwritten, while file name and source are only filled when still
        /// null; only metadata-changed fires, never state-changed.
        /// </summary>
        public void SetImportProperties(string originalFileName, DateTimeOffset importTime,
            FileAttachmentSource? source)
        {
            UpdateMetaData(() =>
            {
                if (OriginalFileName != originalFileName
                    || ImportTime != importTime
                    || Source != source)
                {
                    _originalFileName ??= originalFileName;
                    _importTime = importTime;
                    _source ??= source;

                    return true;
                }

                return false;
            });
        }

        public bool ObsoleteRequested
        {
            get
            {
                lock (_lock)
                {
                    return _obsoleteRequested;
                }
            }
        }

        public bool ContentLinkCheckRequired
        {
            get
            {
                lock (_lock)
                {
                    return _contentLinkCheckRequired;
                }
            }
            set
            {
                bool changeDetected;
                lock (_lock)
                {
                    // changeDetected first holds the old value; the event fires only if it differs
                    // from the new one, so false to true fires and true to true does not.
                    changeDetected = _contentLinkCheckRequired;
                    _contentLinkCheckRequired = value;
                }

                if (changeDetected != value) OnStateChanged();
            }
        }

        public IEnumerable<ILocation> Locations
        {
            get
            {
                lock (_lock)
                {
                    return _locations;
                }
            }
            // Equality uses EqualityComparer<T>.Default, so for a collection type that doesn't
            // override Equals, such as a new list, any new instance counts as a change even with
            // the same items.
            set { UpdateAndFireIfChangedStatusAndMeta(ref _locations, value); }
        }

        /// <summary>
        /// Nothing in this class clears the flag, so the first call raises state-changed and later
        /// calls are silent.
        /// </summary>
        public void RequestObsolete() => UpdateAndFireIfChangedStatus(ref _obsoleteRequested, true);

        /// <summary>
        /// Unlike UpdateFromDto, this replaces an existing content type; metadata-changed fires
        /// first, then the change to Capturing.
        /// </summary>
        public void SetCapturing(string contentType)
        {
            UpdateMetaData(() =>
            {
                if (_contentType != contentType)
                {
                    _contentType = contentType;
                    return true;
                }

                return false;
            });

            State = EvidenceState.Capturing;
        }
        
        public void SetUploadComplete(string evidenceId) {
            // The lambda always returns true, so metadata-changed fires even when the same id is
            // set again; the id is overwritten rather than merged.
            UpdateMetaData(() =>
            {
                _evidenceId = evidenceId;
                return true;
            });

            State = EvidenceState.ContainsContent;
        }

        public void SetUploading() => State = EvidenceState.UploadingContent;

        public void SetIsPlaying(bool isPlaying) => IsPlaying = isPlaying;

        public void SetIsSelected(bool isSelected) => IsSelected = isSelected;

        /// <summary>
        /// Reads without locking; callers must already hold _lock, as EvidenceIdAvailable does.
        /// </summary>
        private bool EvidenceIdAvailableUnsafe() => !string.IsNullOrEmpty(_evidenceId);

        /// <summary>
        /// Clears the link, the ContentLink representation's flags and the check flag together
        /// under the lock, then raises state-changed even if nothing was set before.
        /// </summary>
        public void InvalidateContentLink()
        {
            lock (_lock)
            {
                _contentLink = null;
                _representations.Reset(EvidenceRepresentation.ContentLink);
                _contentLinkCheckRequired = false;
            }

            OnStateChanged();
        }

        /// <summary>
        /// Runs the update under _lock and fires metadata-changed only after releasing it and only
        /// if the lambda reports a change, so handlers run without this call holding the lock.
        /// </summary>
        private void UpdateMetaData(Func<bool> update)
        {
            bool shouldFireMeta;
            lock (_lock)
            {
                shouldFireMeta = update.Invoke();
            }

            if (shouldFireMeta) OnMetaChanged();
        }

        /// <summary>
        /// Compares with EqualityComparer&lt;T&gt;.Default under the lock and raises state-changed
        /// then metadata-changed outside it; assigning an equal value raises nothing.
        /// </summary>
        protected void UpdateAndFireIfChangedStatusAndMeta<T>(ref T currentValue, T newValue)
        {
            bool changeDetected = false;
            lock (_lock)
            {
                if (!EqualityComparer<T>.Default.Equals(currentValue, newValue))
                {
                    currentValue = newValue;
                    changeDetected = true;
                }
            }

            if (changeDetected)
            {
                OnStateChanged();
                OnMetaChanged();
            }
        }

        /// <summary>
        /// Same compare-and-assign as above, but raises state-changed only.
        /// </summary>
        protected void UpdateAndFireIfChangedStatus<T>(ref T currentValue, T newValue)
        {
            bool changeDetected = false;
            lock (_lock)
            {
                if (!EqualityComparer<T>.Default.Equals(currentValue, newValue))
                {
                    currentValue = newValue;
                    changeDetected = true;
                }
            }

            if (changeDetected) OnStateChanged();
        }

        public void RegisterStateChangeListener(IEvidenceStateChangedListener listener)
        {
            lock (_lock)
            {
                if (!_stateChangedListeners.ContainsKey(listener))
                    _stateChangedListeners[listener] = 1;
                else _stateChangedListeners[listener]++;
            }
        }

        public void UnRegisterStateChangeListener(IEvidenceStateChangedListener listener)
        {
            lock (_lock)
            {
                if (_stateChangedListeners.ContainsKey(listener))
                {
                    _stateChangedListeners[listener]--;
                    if (_stateChangedListeners[listener] <= 0)
                        _stateChangedListeners.Remove(listener);
                }
            }
        }

        /// <summary>
        /// Copies the keys under the lock so callbacks iterate a snapshot, and a listener may
        /// register or unregister from inside its callback without disturbing the loop.
        /// </summary>
        private List<IEvidenceStateChangedListener> StateChangedListeners()
        {
            lock (_lock)
            {
                return _stateChangedListeners.Keys.ToList();
            }
        }

        private void UploadMonitorOnStateChanged(object sender, EventArgs e)
        {
            StateChangedListeners().ForEach(x => { x.UploadMonitorStateChanged(); });
        }

        /// <summary>
        /// Listeners are told before StateChanged subscribers, which include this item's sync
        /// summary.
        /// </summary>
        private void OnStateChanged()
        {
            StateChangedListeners().ForEach(x => { x.OnStateChanged(); });
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnMetaChanged()
        {
            StateChangedListeners().ForEach(x => { x.OnMetadataChanged(); });
            MetaDataChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
