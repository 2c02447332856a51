/*
 * Turns incident forms from the form repository into editable incident records and groups them by
 * case number, so callers can look a record up by client id or by case number. SessionStarting
 * builds a live cache keyed by client id and subscribes to it. Added records with a finalized case
 * number join a per-case group in a second cache, records finalized later join through
 * FormStateChanged, and removed records leave their group. LoadingComplete picks the spec for new
 * records, SessionEnding tears down the live cache, and Unload clears the case groups.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord.Validation;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Repository;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.IncidentRecord
{
    public class IncidentRecordsService : IIncidentRecordsService, IIncidentRecordAvailabilityService, ISessionAware
    {
        /// <summary>
        /// Guards only the session flag, which removal callbacks read while SessionStarting and
        /// SessionEnding write it.
        /// </summary>
        private readonly object _lock = new();
        private readonly ILogger<IIncidentRecordsService> _logger;
        
        /// <summary>
        /// Keys are upper-cased case numbers, so "ab-12" and "AB-12" share one group; a null case
        /// number throws in GetKey.
        /// </summary>
        private readonly SourceCache<ICaseIncidentRecords, string> _caseRecordsByCaseNumber = new(caseRecords => GetKey(caseRecords.CaseNumber));
        private readonly IFormRepository _formRepository;
        private readonly ISpecService _specService;
        private readonly IParameterizedFactory<ICaseNumberValidator, IFormInternal, IInternalPrimitiveField<string>> _validatorFactory;
        /// <summary>
        /// Null until SessionStarting runs, so client-id lookups and ConnectToIncidentRecords need
        /// a started session; SessionEnding disposes it.
        /// </summary>
        private IObservableCache<IEditableIncidentRecord, string> _incidentRecordsByClientId;
        private IDisposable _incidentRecordSubscription;
        /// <summary>
        /// Null before LoadingComplete and after SessionEnding; then FormInfo falls back and
        /// CreateNewIncidentRecord returns null.
        /// </summary>
        private FormSpec _supportedFormSpec;
        private bool _isSessionStarted;

        public IncidentRecordsService(
            ILogger<IIncidentRecordsService> logger,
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

            // Removed records are unsubscribed and disposed in OnFormRemoved, so this pipeline
            // owns each FormIncidentRecord it creates; the cast only narrows the value type
            // exposed to consumers.
            _incidentRecordsByClientId = _formRepository
                .ConnectToFormChanges()
                .Filter(IsIncidentRecord)
                .Transform(CreateIncidentRecord)
                .OnItemRemoved(OnFormRemoved)
                .Cast<FormIncidentRecord, string, IEditableIncidentRecord>(r => r)
                .AsObservableCache();

            _incidentRecordSubscription = _incidentRecordsByClientId.Connect()
                .OnItemAdded(OnIncidentRecordAdded)
                .OnItemRemoved(OnIncidentRecordRemoved)
                .Subscribe();
        }

        private bool IsSessionStarted
        {
            get
            {
                lock (_lock)
                {
                    return _isSessionStarted;
                }
            }
            set
            {
                lock (_lock)
                {
                    _isSessionStarted = value;
                }
            }
        }

        private bool IsIncidentRecord(IFormInternal form)
        {
            return form.FormInfo.IncidentInfo.IsIncident;
        }

        private void OnFormRemoved(FormIncidentRecord record)
        {
            record.FormStateChanged -= OnFormStateChanged;
            record.Dispose();
        }

        private void OnIncidentRecordAdded(IEditableIncidentRecord record)
        {
            // Records without a finalized case number are skipped here and join their group later
            // through OnFormStateChanged.
            if (record.IsCaseNumberFinalized)
            {
                var caseNumber = record.CaseNumber;
                // Edit runs lookup and update as one change set; an existing group is re-published
                // with AddOrUpdate so subscribers see an update, otherwise a new group is created.
                _caseRecordsByCaseNumber.Edit(updater =>
                {
                    var lookupValue = updater.Lookup(GetKey(caseNumber));
                    if (lookupValue.HasValue)
                    {
                        var caseIncidentRecords = lookupValue.Value;
                        caseIncidentRecords.Add(record);
                        updater.AddOrUpdate(caseIncidentRecords);
                    }
                    else
                    {
                        var caseIncidentRecords = new CaseIncidentRecords(_logger, caseNumber);
                        caseIncidentRecords.Add(record);
                        updater.AddOrUpdate(caseIncidentRecords);
                    }
                });
            }
        }

        private void OnIncidentRecordRemoved(IEditableIncidentRecord record)
        {
            // Skipped once the session has ended, so teardown leaves the case groups for Unload to
            // clear.
            if(IsSessionStarted) 
            {
                var caseNumberKey = GetKey(record.CaseNumber);
                _caseRecordsByCaseNumber.Edit(updater =>
                {
                    var lookupValue = updater.Lookup(caseNumberKey);
                    if (lookupValue.HasValue)
                    {
                        var caseIncidentRecords = lookupValue.Value;
                        caseIncidentRecords.Remove(record);
                        // The group stays published while IsRequired returns true, even after this
                        // removal; otherwise the whole case key is dropped.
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

        public IEditableIncidentRecord GetByCaseNumber(string caseNumber)
        {
            var casesLookup = _caseRecordsByCaseNumber.Lookup(GetKey(caseNumber));
            return casesLookup.HasValue ? casesLookup.Value.PrimaryRecord : null;
        }

        public IEditableIncidentRecord GetByClientId(string clientId)
        {
            var lookup = _incidentRecordsByClientId.Lookup(clientId);
            return lookup.HasValue ? lookup.Value : null;
        }

        /// <summary>
        /// Groups with no records are filtered out; each remaining group is published as its
        /// PrimaryRecord under the upper-cased case number key.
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

        /// <summary>
        /// Falls back to NonRecordsFormInfo.Instance when no spec is chosen; the label and name
        /// below are null in that case.
        /// </summary>
        public IFormInfo FormInfo => _supportedFormSpec?.FormInfo ?? NonRecordsFormInfo.Instance;
        public IFormIncidentInfo FormIncidentInfo => FormInfo.IncidentInfo;
        public string IncidentRecordFormLabel => _supportedFormSpec?.Label;
        public string IncidentRecordFormCcRmsName => _supportedFormSpec?.CcRmsName;

        public IEditableIncidentRecord CreateNewIncidentRecord()
        {
            // New records are built from the chosen spec's form name; without a spec an error is
            // logged and null is returned.
            if (_supportedFormSpec is not null)
            {
                return new FormIncidentRecord(_formRepository.CreateNew(_supportedFormSpec.Name), _validatorFactory);
            }
            
            _logger.LogError("Unable to find incident record form spec");
            return null;
        }

        public IEditableIncidentRecord GetEditableIncidentRecordFromForm(IForm form)
        {
            // The cast uses as, so a form that is not an IFormInternal reaches FormIncidentRecord
            // as null. This record is never subscribed to FormStateChanged and joins no case group
            // here.
            return new FormIncidentRecord(form as IFormInternal, _validatorFactory);
        }

        private FormIncidentRecord CreateIncidentRecord(IFormInternal form)
        {
            var record = new FormIncidentRecord(form, _validatorFactory);
            // Lets a record whose case number is finalized later join its group; the handler is
            // removed in OnFormStateChanged once that happens, or in OnFormRemoved.
            record.FormStateChanged += OnFormStateChanged;
            return record;
        }

        public IIncidentRecordReference GetReferenceByCaseNumber(string caseNumber)
        {
            IIncidentRecordReference recordReference = null;
            // An unknown case number gets an empty group published at once, so the returned
            // reference can follow records that arrive for that case later.
            _caseRecordsByCaseNumber.Edit(updater =>
            {
                var lookupValue = updater.Lookup(GetKey(caseNumber));
                ICaseIncidentRecords caseIncidentRecords;
                if (lookupValue.HasValue)
                {
                    caseIncidentRecords = lookupValue.Value;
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

        private void OnFormStateChanged(IEditableIncidentRecord record)
        {
            if (record.IsCaseNumberFinalized)
            {
                OnIncidentRecordAdded(record);
                // Unsubscribing after the first finalized state makes this path add the record to
                // its group only once.
                record.FormStateChanged -= OnFormStateChanged;
            }
        }

        public void LoadingComplete()
        {
            // Keeps the first incident form in IncidentRecordComparer order. With priorities 2 and
            // 1, the priority-1 form wins; for two priority-1 forms named "B" and "A", "A" wins. A
            // null spec or no incident form leaves the field null.
            _supportedFormSpec = _specService.AvailableSpec?.GetForms(f => f.FormInfo.IncidentInfo.IsIncident)
                .Order(new IncidentRecordComparer())
                .FirstOrDefault();
        }

        public void SessionEnding()
        {
            // The flag is cleared before disposal so removals raised during teardown leave the
            // case groups alone.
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
        /// Invariant upper-casing makes keys case-insensitive regardless of culture; a null input
        /// throws.
        /// </summary>
        private static string GetKey(string caseNumber)
        {
            return caseNumber.ToUpperInvariant();
        }

    }

    /// <summary>
    /// Sorts nulls first, then by ascending Priority, then by ordinal Name, so ties always resolve
    /// the same way.
    /// </summary>
    internal class IncidentRecordComparer : IComparer<FormSpec>
    {
        public int Compare(FormSpec? x, FormSpec? y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }

            if (y is null)
            {
                return 1;
            }

            if (x is null)
            {
                return -1;
            }

            var xPriority = x.FormInfo.IncidentInfo.Priority;
            var yPriority = y.FormInfo.IncidentInfo.Priority;
            if (xPriority == yPriority)
            {
                return string.Compare(x.Name, y.Name, StringComparison.Ordinal);
            }
            
            return xPriority.CompareTo(yPriority);
        }
    }
}
