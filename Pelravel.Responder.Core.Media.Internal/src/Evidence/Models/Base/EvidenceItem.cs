/*
 * Holds one evidence item's metadata, lifecycle state, playback and selection flags, and
 * description text with its save and send statuses. A single lock object guards all of it and is
 * also handed to the Representations and sync-summary objects. Writes go through a few helpers
 * that change fields under the lock, report whether anything changed, and only after releasing the
 * lock notify registered listeners and raise the events. State and metadata changes reach both
 * listeners and events, description changes only the events, and upload-monitor changes only the
 * listeners. Saving moves from Unsaved or Error to Saving and then Saved, sending from Unsent to
 * Sending and then Sent, and new description text resets both.
 */
namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base;

using System;
using System.Collections.Generic;
using System.Linq;
using Core.Media.Evidence;
using Description;
using Storage.Description;
using Upload;
using Core.Media.Syncing;
using Core.Media.Upload;
using Infrastructure.LocationServices.Location;

public class EvidenceItem : IInternalEvidenceItem, IEvidenceItem
{
    private readonly EvidenceType _evidenceType;
    /// <summary>
    /// Only RequestObsolete sets this flag, and no member of this class ever clears it.
    /// </summary>
    private bool _obsoleteRequested;
    private readonly Representations _representations;
    private bool _contentLinkCheckRequired;
    /// <summary>
    /// Empty or null means no network id yet; see EvidenceIdAvailableUnsafe.
    /// </summary>
    private string? _evidenceId;
    /// <summary>
    /// The key the item's DTO came with; its evidence id is always read from _evidenceId.
    /// </summary>
    private EvidenceKey? _evidenceKey;
    private string? _description;
    private DateTimeOffset? _startTime;
    private DateTimeOffset? _endTime;
    private string? _contentType;
    private string? _id;

    /// <summary>
    /// Создает новый экземпляр EvidenceItem, используя предоставленный идентификатор.
    /// </summary>
    /// <param name="id">Идентификатор для экземпляра доказательства.</param>
    /// <param name="evidenceType">Тип доказательства.</param>
    public EvidenceItem(string id, EvidenceType evidenceType)
    {
        _id = id;
        _evidenceType = evidenceType;
        _uploadMonitor = new UploadMonitor();
        // Field initializers run before the constructor body, so _lock already exists here and the
        // representations and sync summary share the item's lock.
        _representations = new Representations(_lock);
        _stateChangedListeners = new Dictionary<IEvidenceStateChangedListener, int>();
        // The summary receives this item before construction finishes and uses the same lock.
        _syncSummary = new EvidenceItemSyncSummary(this, _lock);

        // Upload monitor changes are relayed to registered listeners only; no StateChanged event
        // is raised for them.
        _uploadMonitor.StateChanged += UploadMonitorOnStateChanged;
    }

    /// <summary>
    /// Shared with Representations and the sync summary and open to derived classes, so holding it
    /// blocks every reader and writer of the item.
    /// </summary>
    protected readonly object _lock = new();
    private Uri? _contentLink;
    private string? _originalFileName;
    private DateTimeOffset? _importTime;
    private FileAttachmentSource? _source;
    private IEnumerable<ILocation>? _locations;
    /// <summary>
    /// Maps each listener to the number of times it has been registered.
    /// </summary>
    private readonly Dictionary<IEvidenceStateChangedListener, int> _stateChangedListeners;
    private EvidenceState _state;
    private bool _isPlaying;
    private bool _isSelected;
    private readonly UploadMonitor _uploadMonitor;
    private readonly ISyncStatusSummary _syncSummary;

    /// <summary>
    /// Идентификатор элемента доказательства.
    /// </summary>
    public string? Id
    {
        get
        {
            lock (_lock)
            {
                return _id;
            }
        }
    }

    /// <summary>
    /// Указывает текущее состояние или состояние доказательства.
    /// </summary>
    public EvidenceState State
    {
        get
        {
            lock (_lock)
            {
                return _state;
            }
        }
        // Change notifications fire only when the new state differs from the current one.
        private set => UpdateAndFireIfChangedStatus(ref _state, value);
    }

    /// <summary>
    /// Указывает, воспроизводится ли эта улика.
    /// </summary>
    public bool IsPlaying
    {
        get
        {
            lock (_lock)
            {
                return _isPlaying;
            }
        }
        private set => UpdateAndFireIfChangedStatus(ref _isPlaying, value);
    }

    /// <summary>
    /// Указывает, выбрана ли эта улика.
    /// </summary>
    public bool IsSelected
    {
        get
        {
            lock (_lock)
            {
                return _isSelected;
            }
        }
        private set => UpdateAndFireIfChangedStatus(ref _isSelected, value);
    }

    /// <summary>
    /// Монитор загрузок 
    /// </summary>
    public IUploadMonitor UploadMonitor
    {
        get
        {
            lock (_lock)
            {
                return _uploadMonitor;
            }
        }
    }

    /// <summary>
    /// Returns the same monitor instance as UploadMonitor, typed for internal use.
    /// </summary>
    public IUploadMonitorInternal UploadMonitorInternal
    {
        get
        {
            lock (_lock)
            {
                return _uploadMonitor;
            }
        }
    }

    /// <summary>
    /// Предоставляет список представлений доказательств, которые влияют на процесс или состояние передачи
    /// </summary>
    public IEvidenceRepresentations EvidenceRepresentations
    {
        // No lock is needed here: the field is readonly, and the object synchronizes on the shared
        // lock itself.
        get { return _representations; }
    }

    /// <summary>
    /// Предоставляет список внутренних представлений доказательств, которые влияют на состояние передачи или процесса
    /// </summary>
    public IInternalEvidenceRepresentations InternalEvidenceRepresentations
    {
        get { return _representations; }
    }

    /// <summary>
    /// Тип контента доказательств если получено по ответу
    /// </summary>
    public string? ContentType
    {
        get
        {
            lock (_lock)
            {
                return _contentType;
            }
        }
    }

    /// <summary>
    /// Дескриптор типа ресурса. 
    /// </summary>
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
    
    /// <summary>
    /// Время начала записи доказательства.
    /// </summary>
    public DateTimeOffset? StartTime
    {
        get
        {
            lock (_lock)
            {
                return _startTime;
            }
        }
        set
        {
            // A real change raises both StateChanged and MetaDataChanged.
            UpdateAndFireIfChangedStatusAndMeta(ref _startTime, value);
        }
    }

    /// <summary>
    /// Время окончания записи доказательства.
    /// </summary>
    public DateTimeOffset? EndTime
    {
        get
        {
            lock (_lock)
            {
                return _endTime;
            }
        }
        set
        {
            UpdateAndFireIfChangedStatusAndMeta(ref _endTime, value);
        }
    }

    /// <summary>
    /// Продолжительность доказательства.
    /// </summary>
    public TimeSpan? Duration
    {
        get
        {
            lock (_lock)
            {
                // The nested getters take the same lock again, which works because Monitor locks
                // are re-entrant. The result is null if either time is missing; for a start of
                // 10:00 and an end of 10:05 it is five minutes, and it is negative if the end
                // comes before the start.
                return EndTime - StartTime;
            }
        }
    }

    /// <summary>
    /// Исходное имя импортированного файла.
    /// </summary>
    public string? OriginalFileName
    {
        get
        {
            lock (_lock)
            {
                return _originalFileName;
            }
        }
    }

    /// <summary>
    /// Время импорта для медиа-файла.
    /// </summary>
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

    /// <summary>
    /// Источник прикрепления файла для медиа-файла. 
    /// </summary>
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

    /// <summary>
    /// Сводка состояния синхронизации улики. 
    /// </summary>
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

    /// <summary>
    /// Возвращает идентификатор, присвоенный сетью после успешной загрузки доказательства.
    /// </summary>
    /// <remarks>Returns a read-only copy</remarks>
    public string? EvidenceId
    {
        get
        {
            lock (_lock)
            {
                return _evidenceId;
            }
        }
    }

    /// <summary>
    /// The network id, drive id and report number under which the server holds the content.
    /// </summary>
    public EvidenceKey EvidenceKey
    {
        get
        {
            lock (_lock)
            {
                return (_evidenceKey ?? new EvidenceKey(null, null, null)) with { EvidenceId = _evidenceId };
            }
        }
    }

    /// <summary>
    /// An imported file has an import time; a captured one has none.
    /// </summary>
    public bool IsImported => ImportTime != null;

    /// <summary>
    /// Возвращает описание доказательства.
    /// </summary>
    /// <remarks>Returns a read-only copy</remarks>
    public string? Description
    {
        get
        {
            lock (_lock)
            {
                return _description;
            }
        }
    }
    
    /// <summary>
    /// Статус локального сохранения описания доказательства.
    /// </summary>
    public DescriptionSaveStatus DescriptionSaveStatus
    {
        get
        {
            lock (_lock)
            {
                return _descriptionSaveStatus;
            }
        }
        private set
        {
            // Raises only DescriptionStatusChanged when the value differs; it also re-marks the
            // Description representation as available whenever text exists.
            UpdateDescriptionStatusAndFireIfChanged(() =>
            {
                if (!Equals(_descriptionSaveStatus, value))
                {
                    _descriptionSaveStatus = value;
                    return true;
                }

                return false;
            });
        }
    }
    
    /// <summary>
    /// Состояние отправки описания доказательств для клиента.
    /// </summary>
    public DescriptionSendStatus DescriptionSendStatus
    {
        get
        {
            lock (_lock)
            {
                return _descriptionSendStatus;
            }
        }
        // Unlike SetDescriptionSending and SetDescriptionSent, this setter skips the transition
        // checks and accepts any status.
        set
        {
            UpdateDescriptionStatusAndFireIfChanged(() =>
            {
                if (!Equals(_descriptionSendStatus, value))
                {
                    _descriptionSendStatus = value;
                    return true;
                }

                return false;
            });
        }
    }

    /// <summary>
    /// Возвращает статусы сохранения и отправки описания.
    /// </summary>
    /// <remarks>Returns a read-only copy</remarks>
    public (DescriptionSaveStatus SaveStatus, DescriptionSendStatus SendStatus) DescriptionStatus
    {
        get
        {
            lock (_lock)
            {
                // Both values are read under one lock, so the pair always comes from the same
                // moment.
                return (_descriptionSaveStatus, _descriptionSendStatus);
            }
        }
    }
    
    private DescriptionSaveStatus _descriptionSaveStatus;
    private DescriptionSendStatus _descriptionSendStatus;

    /// <summary>
    /// Возвращает или задает ссылку на содержимое доказательства.
    /// </summary>
    public Uri? ContentLink
    {
        get
        {
            lock (_lock)
            {
                return _contentLink;
            }
        }
        // Changing the link raises StateChanged only, not MetaDataChanged.
        set => UpdateAndFireIfChangedStatus(ref _contentLink, value);
    }

    /// <summary>
    /// Указывает, действителен ли идентификатор сетевого доказательства, что является одним из признаков того, что улика была загружена
    /// </summary>
    public bool EvidenceIdAvailable
    {
        get
        {
            lock (_lock)
            {
                // The helper assumes the caller already holds the lock.
                return EvidenceIdAvailableUnsafe();
            }
        }
    }

    /// <summary>
    /// Возвращает или задает местоположения, связанные с доказательством. 
    /// </summary>
    public IEnumerable<ILocation>? Locations
    {
        get
        {
            lock (_lock)
            {
                return _locations;
            }
        }
        // For sequences, the default comparer checks reference identity, so assigning a new
        // sequence with the same contents still counts as a change and notifies.
        set => UpdateAndFireIfChangedStatusAndMeta(ref _locations, value);
    }


    /// <summary>
    /// Обновляет экземпляр данными, полученными с сервера.
    /// </summary>
    /// <param name="evidenceKey">Ключ, под которым сервер хранит доказательство.</param>
    /// <param name="startTime">Время начала записи.</param>
    /// <param name="endTime">Время окончания записи.</param>
    /// <param name="contentType">Тип содержимого для улики.</param>
    public void UpdateFromDto(EvidenceKey evidenceKey, DateTimeOffset? startTime = null, DateTimeOffset? endTime = null, string? contentType = null)
    {
        UpdateMetaData(() =>
        {
            // The public getters re-enter the lock. The ??= assignments only fill fields that are
            // still null, so existing values are kept while any difference still returns true and
            // raises MetaDataChanged; for example, a stored id "A" stays "A" when "B" arrives, but
            // listeners are notified.
            if (EvidenceKey != evidenceKey || EndTime != endTime || StartTime != startTime || ContentType != contentType)
            {
                _evidenceId ??= evidenceKey.EvidenceId;
                _evidenceKey ??= evidenceKey;
                _endTime ??= endTime;
                _startTime ??= startTime;
                _contentType ??= contentType;
                return true;
            }

            return false;
        });

        // The new state is decided under the lock and assigned after release, so listener
        // callbacks never run while the lock is held.
        EvidenceState? update = null;
        lock (_lock)
        {
            // Any non-empty network id moves the item to UploadComplete; without one the state is left
            // as it is.
            if (EvidenceIdAvailableUnsafe())
            {
                update = EvidenceState.UploadComplete;
            }
            else if (_uploadMonitor == null)
                update = EvidenceState.PendingRemoteUpload;
        }

        if (update != null)
            State = update.Value;
    }

    /// <summary>
    /// Устанавливает description. 
    /// </summary>
    /// <param name="description">Newly defined description.</param>
    public void SetDescription(string description)
    {
        UpdateDescriptionAndFireIfChanged(() =>
        {
            // Only different text counts as a change. New text always needs saving and sending
            // again, so both statuses are reset and both description events fire.
            if (description != _description)
            {
                _description = description;
                _descriptionSendStatus = DescriptionSendStatus.Unsent;
                _descriptionSaveStatus = DescriptionSaveStatus.Unsaved;
                return (true, true);
            }

            return (false, false);
        });
    }

    /// <summary>
    /// Загружает существующее описание, присутствующее в хранилище.
    /// </summary>
    /// <param name="description">Начальное описание.</param>
    /// <param name="sendStatus">Начальный статус отправки</param>
    public void LoadSavedDescription(string description, DescriptionSendStatus sendStatus)
    {
        lock (_lock)
        {
            // The text is replaced without comparison and without a DescriptionChanged event,
            // because it comes from storage.
            _description = description;
        }

        UpdateDescriptionStatusAndFireIfChanged(() =>
        {
            // Loaded text is by definition stored locally, so the save status becomes Saved; the
            // status event fires only if either status actually differs.
            if (_descriptionSaveStatus != DescriptionSaveStatus.Saved ||
                _descriptionSendStatus != sendStatus)
            {
                _descriptionSaveStatus = DescriptionSaveStatus.Saved;
                _descriptionSendStatus = sendStatus;
                return true;
            }

            return false;
        });
    }

    /// <summary>
    /// Устанавливает описание из источника загрузки. На этом этапе описание уже передано, поэтому оно получает статус Отправлено и Не сохранено.
    /// </summary>
    /// <param name="description">Описание для установки заново</param>
    public void SetDescriptionFromDownload(string description)
    {
        UpdateDescriptionAndFireIfChanged(() =>
        {
            if (description != _description)
            {
                // Downloaded text already exists on the server, so it is marked Sent but still
                // Unsaved locally.
                _description = description;
                _descriptionSendStatus = DescriptionSendStatus.Sent;
                _descriptionSaveStatus = DescriptionSaveStatus.Unsaved;

                return (true, true);
            }

            return (false, false);
        });
    }

    /// <summary>
    /// Отметка, что описание начинает сохраняться
    /// </summary>
    public void SetDescriptionSaving()
    {
        UpdateDescriptionStatusAndFireIfChanged(() =>
        {
            // A call made while already Saving or Saved is ignored, so saving can only restart
            // from Unsaved or Error.
            if (_descriptionSaveStatus is DescriptionSaveStatus.Unsaved or DescriptionSaveStatus.Error)
            {
                _descriptionSaveStatus = DescriptionSaveStatus.Saving;
                return true;
            }

            return false;
        });
    }

    /// <summary>
    /// Отметка, что описание сохранено
    /// </summary>
    public void SetDescriptionSaved()
    {
        UpdateDescriptionStatusAndFireIfChanged(() =>
        {
            // Only a save that is in progress can finish; after an Error, SetDescriptionSaving
            // must be called again first.
            if (_descriptionSaveStatus == DescriptionSaveStatus.Saving)
            {
                _descriptionSaveStatus = DescriptionSaveStatus.Saved;
                return true;
            }

            return false;
        });
    }

    /// <summary>
    /// Отметка, что при сохранении описания произошла ошибка
    /// </summary>
    public void SetDescriptionSaveError()
    {
        // Goes through the private setter, so Error can be reached from any save status.
        DescriptionSaveStatus = DescriptionSaveStatus.Error;
    }

    /// <summary>
    /// Установка свойств, относящихся к импорту файла
    /// </summary>
    /// <param name="originalFileName">Исходное имя файла</param>
    /// <param name="importTime">Время импорта файла</param>
    /// <param name="source">Источник прикрепления файла</param>
    public void SetImportProperties(string originalFileName, DateTimeOffset importTime, FileAttachmentSource? source)
    {
        UpdateMetaData(() =>
        {
            if (OriginalFileName != originalFileName || ImportTime != importTime || Source != source)
            {
                // The original name and source are only filled if still null, while the import
                // time is always overwritten.
                _originalFileName ??= originalFileName;
                _importTime = importTime;
                _source ??= source;
                return true;
            }

            return false;
        });
    }

    /// <summary>
    /// Отметка, что описание начинает отправляться 
    /// </summary>
    public void SetDescriptionSending()
    {
        UpdateDescriptionStatusAndFireIfChanged(() =>
        {
            // Only Unsent can move to Sending. After a send error, a new attempt needs the status
            // set back to Unsent, either by the setter or by new text.
            if (_descriptionSendStatus == DescriptionSendStatus.Unsent)
            {
                _descriptionSendStatus = DescriptionSendStatus.Sending;
                return true;
            }

            return false;
        });
    }

    /// <summary>
    /// Пометьте, что описание было получено сервером.
    /// </summary>
    public void SetDescriptionSent()
    {
        UpdateDescriptionStatusAndFireIfChanged(() =>
        {
            // A Sent confirmation is ignored unless a send is in progress.
            if (_descriptionSendStatus == DescriptionSendStatus.Sending)
            {
                _descriptionSendStatus = DescriptionSendStatus.Sent;
                return true;
            }

            return false;
        });
    }

    /// <summary>
    /// Пометьте, что описание не было получено сервером.
    /// </summary>
    public void SetDescriptionSendError()
    {
        UpdateDescriptionStatusAndFireIfChanged(() =>
        {
            // Returns true without comparing, so DescriptionStatusChanged fires even if the status
            // was already Error.
            _descriptionSendStatus = DescriptionSendStatus.Error;
            return true;
        });
    }

    /// <summary>
    /// Указывает, был ли запрошен повторный запрос данных улики.
    /// </summary>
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
            // The old value is taken and the new one stored in one locked step, then StateChanged
            // fires outside the lock only if the value actually flipped.
            var needsUpdate = false;
            lock (_lock)
            {
                needsUpdate = _contentLinkCheckRequired;
                _contentLinkCheckRequired = value;
            }
            if (needsUpdate != value)
                OnStateChanged();
        }
    }

    /// <summary>
    /// Просит улику получить последнюю информацию с сервера.
    /// </summary>
    public void RequestObsolete() => UpdateAndFireIfChangedStatus(ref _obsoleteRequested, true);

    /// <summary>
    /// Устанавливает улику в состояние захвата с предоставленным типом содержимого.
    /// </summary>
    /// <param name="contentType">Тип содержимого улики.</param>
    public void SetCapturing(string contentType)
    {
        UpdateMetaData(() =>
        {
            // A new content type starts a fresh capture and clears the text to empty; with an
            // unchanged type, the existing text, or null, is kept.
            if (_contentType != contentType)
            {
                _contentType = contentType;
                _description = string.Empty;
                return true;
            }

            return false;
        });
        // Assigned after the metadata update, so MetaDataChanged fires before StateChanged.
        State = EvidenceState.Capturing;

        UpdateDescriptionStatusAndFireIfChanged(() =>
        {
            // Both statuses are forced every time and the status event always fires, even if
            // nothing changed.
            _descriptionSaveStatus = DescriptionSaveStatus.Unsaved;
            _descriptionSendStatus =
                DescriptionSendStatus.Sent; // Захваченные файлы не содержат описания, поэтому им не нужно отправлять
            return true;
        });
    }

    /// <summary>
    /// Устанавливает улику в состояние "Загружено" с предоставленным идентификатором.
    /// </summary>
    /// <param name="evidenceId">Серийный идентификатор, присвоенный сетевому доказательству.</param>
    public void SetUploadComplete(string evidenceId)
    {
        UpdateMetaData(() =>
        {
            // The id is overwritten unconditionally and MetaDataChanged always fires, even for the
            // same id.
            _evidenceId = evidenceId;
            return true;
        });

        State = EvidenceState.UploadComplete;
    }

    /// <summary>
    /// Устанавливает улику в состояние загрузки
    /// </summary>
    public void SetUploading()
    {
        // Only StateChanged fires; the network id and metadata are untouched.
        State = EvidenceState.RequiresUpload;
    }

    /// <summary>
    /// Создает объект сохраняемого описания улики
    /// </summary>
    public SavedDescription ToDescriptionDto()
    {
        lock (_lock)
        {
            // The getters re-enter the held lock, so all four values come from one consistent
            // snapshot.
            return new SavedDescription
            {
                Id = Id,
                EvidenceId = EvidenceId,
                Description = Description,
                SendStatus = DescriptionSendStatus
            };
        }
    }

    /// <summary>
    /// Указывает, воспроизводится ли носитель данных.
    /// </summary>
    /// <param name="isPlaying">Является ли улика в данный момент показанной в video-view.</param>
    public void SetIsPlaying(bool isPlaying) => IsPlaying = isPlaying;

    /// <summary>
    /// Задает, находится ли улика в выбранном состоянии.
    /// </summary>
    /// <param name="isSelected">Выбрана ли улика.</param>
    public void SetIsSelected(bool isSelected) => IsSelected = isSelected;

    /// <summary>
    /// The caller must already hold _lock; an empty string counts as no id.
    /// </summary>
    private bool EvidenceIdAvailableUnsafe()
    {
        return !string.IsNullOrEmpty(_evidenceId);
    }

    /// <summary>
    /// Clears the link, the ContentLink representation and the check flag in one locked step, then
    /// always raises StateChanged even if nothing was set.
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
    /// The delegate runs under the lock and must not raise events itself; MetaDataChanged fires
    /// after release and only if the delegate returned true.
    /// </summary>
    private void UpdateMetaData(Func<bool> update)
    {
        bool changed;
        lock (_lock)
        {
            changed = update();
        }

        if (changed)
            OnMetaChanged();
    }

    /// <summary>
    /// The referenced field is compared with the default equality comparer and replaced under the
    /// lock; both notifications follow outside the lock only on a real change.
    /// </summary>
    protected void UpdateAndFireIfChangedStatusAndMeta<T>(ref T currentValue, T newValue)
    {
        var changed = false;
        lock (_lock)
        {
            if (!EqualityComparer<T>.Default.Equals(currentValue, newValue))
            {
                currentValue = newValue;
                changed = true;
            }
        }

        if (changed)
        {
            OnStateChanged();
            OnMetaChanged();
        }
    }
    
    /// <summary>
    /// Same as UpdateAndFireIfChangedStatusAndMeta but raises StateChanged only.
    /// </summary>
    protected void UpdateAndFireIfChangedStatus<T>(ref T currentValue, T newValue)
    {
        var changed = false;
        lock (_lock)
        {
            if (!EqualityComparer<T>.Default.Equals(currentValue, newValue))
            {
                currentValue = newValue;
                changed = true;
            }
        }

        if (changed)
        {
            OnStateChanged();
        }
    }

    private void UpdateDescriptionStatusAndFireIfChanged(Func<bool> update)
    {
        // Wraps a status-only update so that it never reports a text change.
        UpdateDescriptionAndFireIfChanged(() => (false, update()));
    }

    private void UpdateDescriptionAndFireIfChanged(Func<(bool descriptionChanged, bool statusChanged)> update)
    {
        var descriptionChanged = false;
        var statusChanged = false;
        var newDescriptionSet = false;
        
        lock (_lock)
        {
            (descriptionChanged, statusChanged) = update();
            // This is true whenever any text exists after the update, not just when it changed, so
            // every status update on an item with text marks the Description representation
            // available again.
            newDescriptionSet = _description != null;
        }

        // Events are raised in a fixed order after the lock is released: status, then text, then
        // the representation update.
        if (statusChanged)
            OnDescriptionStatusChanged();
        if (descriptionChanged)
            OnDescriptionChanged();
        if (newDescriptionSet)
            InternalEvidenceRepresentations.SetAvailable(EvidenceRepresentation.Description);
    }

    public void RegisterStateChangeListener(IEvidenceStateChangedListener listener)
    {
        lock (_lock)
        {
            // Registrations are counted, so a listener registered twice stays subscribed until it
            // has been unregistered twice.
            if (!_stateChangedListeners.ContainsKey(listener))
                _stateChangedListeners[listener] = 1;
            else
                _stateChangedListeners[listener]++;
        }
    }

    public void UnRegisterStateChangeListener(IEvidenceStateChangedListener listener)
    {
        lock (_lock)
        {
            // Unregistering a listener that is not registered does nothing, and the entry is
            // dropped once its count reaches zero.
            if (_stateChangedListeners.ContainsKey(listener))
            {
                _stateChangedListeners[listener]--;
                if (_stateChangedListeners[listener] <= 0)
                {
                    _stateChangedListeners.Remove(listener);
                }
            }
        }
    }

    private List<IEvidenceStateChangedListener> StateChangedListeners()
    {
        lock (_lock)
        {
            // A copied list lets callbacks run outside the lock and register or unregister
            // listeners without changing the collection being looped over.
            return _stateChangedListeners.Keys.ToList();
        }
    }

    /// <summary>
    /// Происходит, когда в коллекции представлений изменяются состояние, состояние загрузок улик или состояние синхронизации.
    /// </summary>
    public event EventHandler? StateChanged;

    /// <summary>
    /// Возникает, когда изменяются метаданные улик.
    /// </summary>
    public event EventHandler? MetaDataChanged;

    /// <summary>
    /// Возникает при изменении описания.
    /// </summary>
    public event EventHandler? DescriptionChanged;

    /// <summary>
    /// Возникает при изменении локального сохранения описания или статуса отправки
    /// </summary>
    public event EventHandler? DescriptionStatusChanged;
    
    private void UploadMonitorOnStateChanged(object? sender, EventArgs e)
    {
        // Only registered listeners hear about upload monitor changes.
        StateChangedListeners().ForEach(x => x.UploadMonitorStateChanged());
    }

    private void OnStateChanged()
    {
        // Registered listeners are called first, then StateChanged subscribers.
        StateChangedListeners().ForEach(x => x.OnStateChanged());
        StateChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnMetaChanged()
    {
        StateChangedListeners().ForEach(x => x.OnMetadataChanged());
        MetaDataChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnDescriptionStatusChanged()
    {
        // Description events go only to event subscribers, never to registered listeners.
        DescriptionStatusChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnDescriptionChanged()
    {
        DescriptionChanged?.Invoke(this, EventArgs.Empty);
    }
}
