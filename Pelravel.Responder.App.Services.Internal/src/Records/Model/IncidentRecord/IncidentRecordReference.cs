/*
 * Wraps one shared ICaseIncidentRecords for a single case and relays its change events with itself
 * as the sender. The constructor adds a reference and subscribes three handlers, and Dispose
 * undoes both, so each constructed instance accounts for exactly one reference on the shared
 * records. Separately, IsPendingNew holds at most one pending-new reference per instance, and
 * Dispose releases it before dropping the main reference.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord
{
  /// <summary>
  /// Provides a read-only view of incident records associated with a specified case number. This class monitors changes to the underlying records and
  /// exposes relevant events and properties for availability, collection, state, and identity updates.
  /// </summary>
  /// <remarks>The IncidentRecordReference class abstracts access to incident records for a given case,
  /// automatically tracking changes such as additions, removals, and updates to the collection. It also manages event subscriptions and reference counting
  /// to the underlying data source, ensuring proper lifecycle management. This class is suitable for scenarios where consumers need to monitor record
  /// availability and respond to changes without direct manipulation of the records themselves.</remarks>
  public class IncidentRecordReference : IIncidentRecordReference
  {
    /// <inheritdoc />
    public event EventHandler? AvailableChanged;

    /// <inheritdoc />
    public event EventHandler? PrimaryStateChanged;

    /// <inheritdoc />
    public event EventHandler? PrimaryIdentityChanged;

    /// <inheritdoc />
    public event EventHandler? CollectionChanged;

    /// <summary>
    /// An identifier used for tracing and diagnostic purposes in scope
    /// </summary>
    private readonly string _id = Guid.NewGuid().ToString();

    private readonly ILogger _logger;
    private readonly ICaseIncidentRecords _caseRecords;
    /// <summary>
    /// Guards only _isPendingNew, so a read never sees the flag halfway through a change and two
    /// setters never both add or both remove a pending-new reference.
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// True while this instance holds a pending-new reference on _caseRecords; it changes only
    /// through the IsPendingNew setter.
    /// </summary>
    private bool _isPendingNew;

    /// <summary>
    /// Initializes a new instance of the IncidentRecordReference class that tracks changes to incident records associated with a specified case number.
    /// </summary>
    /// <remarks>The reference automatically subscribes to change notifications for primary state, collection
    /// contents, and primary identity updates. It manages its internal lifecycle by incrementing and decrementing a reference count as needed, ensuring
    /// proper resource usage and efficient event signaling.</remarks>
    /// <param name="caseRecords">The collection of ICaseIncidentRecords that contains the event data and associated incident records</param>
    public IncidentRecordReference(ILogger logger, ICaseIncidentRecords caseRecords)
    {
      _logger = logger;
      _caseRecords = caseRecords;

      // The scope tags any logging raised during construction with this instance's _id and ends
      // when the constructor returns.
      using var scope = _logger.NewScope(scope => scope.IncidentRecordReferenceId(_id));

      // The reference is taken before the handlers are subscribed, and Dispose removes it only
      // after they are unsubscribed.
      _caseRecords.AddReference();
      
      caseRecords.PrimaryIdentityChanged += OnPrimaryIdentityChanged;
      caseRecords.PrimaryStateChanged += OnPrimaryStateChanged;
      caseRecords.CollectionChanged += OnCollectionChanged;
    }
    
    /// <inheritdoc />
    public void Dispose()
    {
      using var scope = _logger.NewScope(scope => scope.IncidentRecordReferenceId(_id));

      // Going through the property releases a pending-new reference this instance still holds, so
      // one is never left behind after disposal.
      IsPendingNew = false;

      _caseRecords.PrimaryIdentityChanged -= OnPrimaryIdentityChanged;
      _caseRecords.PrimaryStateChanged -= OnPrimaryStateChanged;
      _caseRecords.CollectionChanged -= OnCollectionChanged;

      _caseRecords.RemoveReference();
    }

    /// <inheritdoc />
    public string CaseNumber => _caseRecords.CaseNumber;

    /// <inheritdoc />
    public bool IsAvailable => !_caseRecords.IsEmpty();

    /// <inheritdoc />
    public IEditableIncidentRecord? PrimaryRecord => _caseRecords.PrimaryRecord;

    /// <inheritdoc />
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
          // Setting the current value again returns at once, so setting true twice adds only one
          // pending-new reference and counts stay balanced.
          if (_isPendingNew == value) return;

          using var scope = _logger.NewScope(scope => scope.IncidentRecordReferenceId(_id));

          // Because equal values returned above, only one branch runs: false to true adds a
          // pending-new reference, and true to false removes it.
          if (value)
          {
            _caseRecords.AddPendingNewReference();
          }

          if (_isPendingNew)
          {
            _caseRecords.RemovePendingNewReference();
          }

          _isPendingNew = value;
        }
      }
    }

    /// <inheritdoc />
    public IEditableIncidentRecord? GetRecordByFormClientId(string formClientId)
    {
      return _caseRecords.GetRecordByFormClientId(formClientId);
    }

    /// <summary>
    /// An identity change also raises AvailableChanged, the only place this class raises it, so
    /// listeners re-read IsAvailable.
    /// </summary>
    private void OnPrimaryIdentityChanged(object? source, EventArgs args)
    {
      // Handlers receive this reference as the sender, not the shared records, and the incoming
      // args are replaced with EventArgs.Empty.
      PrimaryIdentityChanged?.Invoke(this, EventArgs.Empty);
      AvailableChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnPrimaryStateChanged(object? source, EventArgs args)
    {
      PrimaryStateChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnCollectionChanged(object? source, EventArgs args)
    {
      CollectionChanged?.Invoke(this, EventArgs.Empty);
    }
  }
}
