/*
 * Keeps a live cache of incident records built from the form repository's change stream, plus a
 * second index that groups records by case number, matched regardless of letter case through
 * upper-cased keys. SessionStarting wires the pipeline: incident-record forms are wrapped, watched
 * for state changes and disposed on removal, and the cache's own add and remove notifications feed
 * the case index. A record joins the index once its case number is finalized, either on arrival or
 * later through FormStateChanged. SessionEnding tears down the pipeline but keeps the case index,
 * which only Unload empties. The cache lookups need SessionStarting to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicData;
using DynamicData.Kernel;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Model;
using Pelravel.Responder.Records.Services.Internal.Model.Form;
using Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord.Validation;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Repository;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Utils;

namespace Pelravel.Responder.Records.Services.Internal.Services.IncidentRecord
{
    public class IncidentRecordsService : IIncidentRecordsService, IIncidentRecordAvailabilityService, ISessionAware
    {
        private readonly ILogger<IIncidentRecordsService> _logger;
        private readonly IFormRepository _formRepository;
        private readonly ISpecService _specService;
        private readonly IParameterizedFactory<ICaseNumberValidator, IFormInternal, IInternalPrimitiveField<string>> _validatorFactory;

        private readonly object _lock = new object();
        /// <summary>
        /// Null until SessionStarting and disposed by SessionEnding; GetByClientId and
        /// ConnectToIncidentRecords read it directly.
        /// </summary>
        private IObservableCache<IEditableIncidentRecord, string> _incidentRecordsByClientId;
        /// <summary>
        /// Each group is keyed by its case number upper-cased, so "ab-12" and "AB-12" share the key
        /// "AB-12". GetReferenceByCaseNumber can add groups that have no records yet.
        /// </summary>
        private readonly SourceCache<ICaseIncidentRecords, string> _caseRecordsByCaseNumber = new SourceCache<ICaseIncidentRecords, string>(caseRecords => GetKey(caseRecords.CaseNumber));
        private IDisposable _incidentRecordSubscription;
        private FormSpec _supportedFormSpec;
        private bool _isSessionStarted;

        public IncidentRecordsService(ILogger<IIncidentRecordsService> logger,
            IFormRepository formRepository,
            IParameterizedFactory<ICaseNumberValidator, IFormInternal, IInternalPrimitiveField<string>> validatorFactory,
            ISpecService specService)
        {
            _logger = logger;
            _formRepository = formRepository;
            _validatorFactory = validatorFactory;
            _specService = specService;
        }

        public void SessionStarting()
        {
            IsSessionStarted = true;

            // CreateIncidentRecord subscribes each wrapper to FormStateChanged. OnItemRemoved
            // unsubscribes and disposes the wrapper when its form leaves the repository stream, so
            // each wrapper lives as long as its form.
            _incidentRecordsByClientId = _formRepository.ConnectToFormChanges()
                .Filter(IsIncidentRecord)
                .Transform(CreateIncidentRecord)
                .OnItemRemoved(OnFormRemoved)
                .Cast(r => (IEditableIncidentRecord) r)
                .AsObservableCache();

            // This second subscription is what feeds the case index, and it lasts until
            // SessionEnding disposes it.
            _incidentRecordSubscription = _incidentRecordsByClientId.Connect()
                .OnItemAdded(OnIncidentRecordAdded)
                .OnItemRemoved(OnIncidentRecordRemoved)
                .Subscribe();
        }

        private bool IsSessionStarted {
            get { lock (_lock) return _isSessionStarted; }
            set { lock (_lock) _isSessionStarted = value; }
        }

        private bool IsIncidentRecord(IFormInternal form)
        {
            return form.IsAnyIncidentRecord();
        }

        private void OnFormRemoved(FormIncidentRecord record)
        {
            record.FormStateChanged -= OnFormStateChanged;
            record.Dispose();
        }

        /// <summary>
        /// Only records with a finalized case number are grouped; others join later through
        /// OnFormStateChanged. AddOrUpdate on an existing group re-emits it, so subscribers to the
        /// case stream see the added record.
        /// </summary>
        private void OnIncidentRecordAdded(IEditableIncidentRecord record)
        {
            if (record.IsCaseNumberFinalized)
            {
                var caseNumber = record.CaseNumber;
                _caseRecordsByCaseNumber.Edit(updater =>
                {
                    Optional<ICaseIncidentRecords> existingCaseRecords = updater.Lookup(GetKey(caseNumber));

                    ICaseIncidentRecords caseIncidentRecords;
                    if (existingCaseRecords.HasValue)
                    {
                        caseIncidentRecords = existingCaseRecords.Value;
                        caseIncidentRecords.Add(record);
                        updater.AddOrUpdate(caseIncidentRecords);
                    }
                    else
                    {
                        var newCaseRecordsByCaseNumber = new CaseIncidentRecords(_logger, caseNumber);
                        newCaseRecordsByCaseNumber.Add(record);
                        updater.AddOrUpdate(newCaseRecordsByCaseNumber);
                    }
                });
            }
        }

        /// <summary>
        /// Does nothing once the session flag is off. Otherwise the record leaves its group, and
        /// the group is re-emitted while IsRequired holds or dropped from the index when it does
        /// not.
        /// </summary>
        private void OnIncidentRecordRemoved(IEditableIncidentRecord record)
        {
            if (IsSessionStarted)
            {
                string caseNumberKey = GetKey(record.CaseNumber);
                _caseRecordsByCaseNumber.Edit(updater =>
                {
                    Optional<ICaseIncidentRecords> existingCaseRecords = updater.Lookup(caseNumberKey);
                    if (existingCaseRecords.HasValue)
                    {
                        ICaseIncidentRecords caseIncidentRecords = existingCaseRecords.Value;
                        caseIncidentRecords.Remove(record);
                        if (caseIncidentRecords.IsRequired())
                        {
                            updater.AddOrUpdate(caseIncidentRecords);
                        }
                        else
                        {
                            updater.Remove(caseNumberKey);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Matches any letter case through GetKey. Returns null when no group exists; otherwise
        /// returns the group's PrimaryRecord.
        /// </summary>
        public IEditableIncidentRecord GetByCaseNumber(string caseNumber)
        {
            Optional<ICaseIncidentRecords> caseIncidentRecords = _caseRecordsByCaseNumber.Lookup(GetKey(caseNumber));
            if (!caseIncidentRecords.HasValue)
            {
                return null;
            }

            return caseIncidentRecords.Value.PrimaryRecord;
        }

        public IEditableIncidentRecord GetByClientId(string clientId)
        {
            Optional<IEditableIncidentRecord> record = _incidentRecordsByClientId.Lookup(clientId);
            if (!record.HasValue)
            {
                return null;
            }

            return record.Value;
        }

        /// <summary>
        /// Groups for which IsEmpty holds are filtered out, and each remaining group appears as its
        /// PrimaryRecord, keyed by the upper-cased case number.
        /// </summary>
        public IObservable<IChangeSet<IEditableIncidentRecord, string>> ConnectToIncidentRecordsWithCaseNumber()
        {
            return _caseRecordsByCaseNumber.Connect()
                .Filter(caseRecords => !caseRecords.IsEmpty())
                .Transform(caseRecords => caseRecords.PrimaryRecord);
        }

        public IObservable<IChangeSet<IEditableIncidentRecord, string>> ConnectToIncidentRecords()
        {
            return _incidentRecordsByClientId.Connect();
        }
        
        public IncidentRecordType SupportedIncidentRecordType => _supportedFormSpec.DetermineSupportedIncidentRecordType();

        public string IncidentRecordFormLabel => _supportedFormSpec?.Label;

        public string IncidentRecordFormCategory => _supportedFormSpec?.CategoryString;

        public bool CanCreateNewIncidentRecord => SupportedIncidentRecordType == IncidentRecordType.Primary;

        /// <summary>
        /// Logs and returns null when no supported form spec is set. The returned wrapper is not
        /// the one held in the cache and has no FormStateChanged subscription.
        /// </summary>
        public IEditableIncidentRecord CreateNewIncidentRecord()
        {
            if (_supportedFormSpec != null)
            {
                IFormInternal form = _formRepository.CreateNew(_supportedFormSpec.Name);
                return new FormIncidentRecord(form, _validatorFactory);
            }
            else
            {
                _logger.LogError("Unable to find incident record form spec");
            }

            return null;
        }

        /// <summary>
        /// A form that is not an IFormInternal is passed on as null. The wrapper is neither cached
        /// nor watched for state changes.
        /// </summary>
        public IEditableIncidentRecord GetEditableIncidentRecordFromForm(IForm form)
        {
            return new FormIncidentRecord(form as IFormInternal, _validatorFactory);
        }

        private FormIncidentRecord CreateIncidentRecord(IFormInternal form)
        {
            FormIncidentRecord ret = new FormIncidentRecord(form, _validatorFactory);
            ret.FormStateChanged += OnFormStateChanged;
            return ret;
        }

        /// <summary>
        /// Get-or-create runs inside one Edit, so a new empty group is in the index at once. A
        /// record that later arrives under this case number then joins that group instead of
        /// starting a new one. Edit runs synchronously, so recordReference is set by the time it
        /// returns.
        /// </summary>
        public IIncidentRecordReference GetReferenceByCaseNumber(string caseNumber)
        {
            IIncidentRecordReference recordReference = null;
            _caseRecordsByCaseNumber.Edit(updater =>
            {
                Optional<ICaseIncidentRecords> existingCaseIncidentRecords = updater.Lookup(GetKey(caseNumber));
                ICaseIncidentRecords caseIncidentRecords;
                if (existingCaseIncidentRecords.HasValue)
                {
                    caseIncidentRecords = existingCaseIncidentRecords.Value;
                }
                else
                {
                    caseIncidentRecords = new CaseIncidentRecords(_logger, caseNumber);
                    updater.AddOrUpdate(caseIncidentRecords);
                }

                recordReference = new IncidentRecordReference(_logger, caseIncidentRecords);
            });

            return recordReference;
        }

        public IIncidentRecordAvailabilityReference GetAvailabilityReferenceByCaseNumber(string caseNumber)
        {
            return GetReferenceByCaseNumber(caseNumber);
        }

        /// <summary>
        /// Catches records whose case number is finalized after they entered the cache. After
        /// indexing, the handler detaches, so later state changes cannot add the record again.
        /// </summary>
        private void OnFormStateChanged(IEditableIncidentRecord record)
        {
            if (record.IsCaseNumberFinalized)
            {
                OnIncidentRecordAdded(record);
                // Unsubscribe since it should never become not confirmed again
                record.FormStateChanged -= OnFormStateChanged;
            }
        }

        /// <summary>
        /// The flag goes false before disposal, so OnIncidentRecordRemoved ignores any removal
        /// raised during teardown and the case index survives until Unload. With _supportedFormSpec
        /// reset, later CreateNewIncidentRecord calls return null.
        /// </summary>
        public void SessionEnding()
        {
            IsSessionStarted = false;
            _incidentRecordSubscription.Dispose();
            _incidentRecordsByClientId.Dispose();
            _supportedFormSpec = null;
        }

        public void Unload()
        {
            _caseRecordsByCaseNumber.Clear();
        }

        /// <summary>
        /// Invariant upper-casing gives one key for any letter case, whatever the current culture.
        /// A null case number throws here.
        /// </summary>
        private static string GetKey(string caseNumber)
        {
            return caseNumber.ToUpperInvariant();
        }
    }

    /// <summary>
    /// Orders form specs by category rank (CaseActivity 10, FieldSobriety 20, Preinvestigation 30,
    /// Collision 40, anything else 100), then by ordinal name within a rank. A null sorts before
    /// any spec. Example: a Collision spec sorts after a CaseActivity spec, and two specs of
    /// unlisted categories fall back to name order.
    /// </summary>
    class IncidentRecordComparer : IComparer<FormSpec>
    {
        public int Compare(FormSpec x, FormSpec y)
        {
            if (x == y) return 0;
            if (y == null) return 1;
            if (x == null) return -1;

            // Always keep same form category together so by incident record type
            int xCategoryOrder = ToIncidentRecordTypeOrder(x.Category);
            int yCategoryOrder = ToIncidentRecordTypeOrder(y.Category);

            if (xCategoryOrder == yCategoryOrder)
            {
                return string.Compare(x.Name, y.Name, StringComparison.Ordinal);
            }

            return xCategoryOrder.CompareTo(yCategoryOrder);
        }

        private int ToIncidentRecordTypeOrder(FormCategory category)
        {
            switch (category)
            {
                case FormCategory.CaseActivity:
                    return 10;
                case FormCategory.FieldSobriety:
                    return 20;
                case FormCategory.Preinvestigation:
                    return 30;
                case FormCategory.Collision:
                    return 40;
                default:
                    return 100;
            }
        }
    }
}
