/*
 * Wraps a shared per-case incident record collection so that each consumer holds its own handle.
 * Construction registers the handle with the collection and subscribes to its events. Dispose
 * clears the pending-new flag and then undoes both the event subscriptions and the registration,
 * so each instance must be disposed exactly once when it is no longer used. The collection's
 * events are re-raised with this handle as sender. The pending-new flag keeps a matching
 * pending-new reference on the collection.
 */
using System;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Records.Services.Internal.Logging;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord
{
    public class IncidentRecordReference : IIncidentRecordReference
    {
        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        /// <summary>
        /// Random per-instance id, used only to tag log scopes so log lines from different handles
        /// on the same case can be told apart.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString();
        /// <summary>
        /// Guards _isPendingNew so the compare, the collection call and the assignment in the
        /// setter happen as one step.
        /// </summary>
        private readonly object _lock = new object();
        private readonly ICaseIncidentRecords _caseRecords;
        private bool _isPendingNew;

        public IncidentRecordReference(Microsoft.Extensions.Logging.ILogger logger, ICaseIncidentRecords caseRecords)
        {
            _logger = logger;
            _caseRecords = caseRecords;
            using(_logger.NewScope(scope => scope.IncidentRecordReferenceId(_id)))
            {
                // Paired with RemoveReference in Dispose; the collection therefore sees one
                // registration per live handle.
                _caseRecords.AddReference();
                caseRecords.PrimaryIdentityChanged += OnPrimaryIdentityChanged;
                caseRecords.PrimaryStateChanged    += OnPrimaryStateChanged;
                caseRecords.CollectionChanged      += OnCollectionChanged;
            }
        }

        public event EventHandler AvailableChanged;

        public event EventHandler PrimaryStateChanged;

        public event EventHandler PrimaryIdentityChanged;

        public event EventHandler CollectionChanged;

        public void Dispose()
        {
            using (_logger.NewScope(scope => scope.IncidentRecordReferenceId(_id)))
            {
                // Cleared before the reference is removed, so a pending-new reference still held
                // by this handle is released first.
                IsPendingNew = false;

                _caseRecords.PrimaryIdentityChanged -= OnPrimaryIdentityChanged;
                _caseRecords.PrimaryStateChanged    -= OnPrimaryStateChanged;
                _caseRecords.CollectionChanged      -= OnCollectionChanged;
                _caseRecords.RemoveReference();
            }
        }

        public string CaseNumber => _caseRecords.CaseNumber;

        /// <summary>
        /// True whenever the shared collection holds at least one record.
        /// </summary>
        public bool IsAvailable => !_caseRecords.IsEmpty();

        public IEditableIncidentRecord PrimaryRecord => _caseRecords.PrimaryRecord;

        public bool IsPendingNew
        {
            get
            {
                lock (_lock)
                {
                    return _isPendingNew;
                }
            }

            set
            {
                lock (_lock)
                {
                    // Only a real change calls the collection, so setting the same value twice
                    // never adds or removes a second pending-new reference.
                    if (_isPendingNew != value)
                    {
                        using (_logger.NewScope(scope => scope.IncidentRecordReferenceId(_id)))
                        {
                            // Going false to true adds one pending-new reference; going true to
                            // false skips this and the old value true triggers the removal below.
                            if (value)
                                _caseRecords.AddPendingNewReference();

                            // This reads the old value, which is why the assignment comes after.
                            if (_isPendingNew)
                                _caseRecords.RemovePendingNewReference();

                            _isPendingNew = value;
                        }
                    }
                }
            }
        }

        public IEditableIncidentRecord GetRecordByFormClientId(string formClientId) => _caseRecords.GetRecordByFormClientId(formClientId);

        /// <summary>
        /// Only a primary identity change is also reported as an availability change; the original
        /// sender and args are replaced by this handle and empty args.
        /// </summary>
        private void OnPrimaryIdentityChanged(object source, EventArgs args)
        {
            PrimaryIdentityChanged?.Invoke(this, EventArgs.Empty);
            AvailableChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnPrimaryStateChanged(object source, EventArgs args)
        {
            PrimaryStateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnCollectionChanged(object source, EventArgs args)
        {
            CollectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
