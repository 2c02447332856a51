/*
 * Tracks a transaction in which a unit creates its own incident. It holds the create request, the
 * incident once it exists, and a flag for whether dispatch still needs a separate notification.
 * All state is read and written under the inherited Lock. IsUpdated turns true once
 * CreatedIncident is set, and WillHandleDispatchingOfIncident uses the flag and the incident id
 * together.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Transactions;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public class CadUnitSelfInitiateTransactionValue : BaseUnitSubModel, ICadUnitSelfInitiateTransactionValue,
                                                   IUpdateableTransactionValue
{
    private ICadIncident _createdIncident;
    private bool         _requireDispatchNotification;

    public CadUnitSelfInitiateTransactionValue(ICadUnitInternal unit, CreateIncidentRequestWithSearch createRequest) :
        base(unit)
    {
        CreateRequest = createRequest;
    }

    /// <summary>
    /// Explicit implementation that exposes the base Unit as ICadUnit.
    /// </summary>
    ICadUnit ICadUnitTransactionValue.Unit
    {
        get
        {
            return Unit;
        }
    }
    
    public CreateIncidentRequestWithSearch CreateRequest { get; }

    //------------------------------------------------------------
    #region Interface Implementations
    //------------------------------------------------------------
    
    public ICadIncident CreatedIncident 
    {
        get
        {
            lock (Lock)
            {
                return _createdIncident;
            }
        }
        set
        {
            lock (Lock)
            {
                _createdIncident = value;
            }
        }
    }
    
    public bool WillHandleDispatchingOfIncident(string key)
    {
        lock (Lock)
        {
            // Reading this property takes Lock again inside the held lock. Monitor locks are
            // reentrant, so this does not deadlock.
            if (RequireDispatchNotification)
            {
                return false;
            }

            // Returns true only when the key equals the created incident's id. Before any incident
            // is set, only a null key matches, because object.Equals(null, null) is true.
            return object.Equals(key, _createdIncident?.IncidentId);
        }
    }
    
    public bool RequireDispatchNotification
    {
        get
        {
            lock (Lock)
            {
                return _requireDispatchNotification;
            }
        }
        set
        {
            lock (Lock)
            {
                _requireDispatchNotification = value;
            }
        }
    }

    public bool IsUpdated
    {
        get
        {
            lock (Lock)
            {
                // Becomes true as soon as CreatedIncident is assigned a non-null incident, and
                // false again if it is set back to null.
                return _createdIncident != null;
            }
        }
    }

    #endregion
}
