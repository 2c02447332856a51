/*
 * Holds the state of a unit's self-initiated incident request: the create request it was built
 * from, the incident created for it, and whether a dispatch notification is still required. Every
 * read and write of the mutable state goes through the base model's lock. The value counts as
 * updated once an incident has been recorded.
 */
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitSelfInitiateTransactionValue : BaseUnitSubModel, ICadUnitSelfInitiateTransactionValue, IUpdateableTransactionValue
{
    private ICadIncident? _createdIncident;
    private bool _requireDispatchNotification;

    public CadUnitSelfInitiateTransactionValue(ICadUnitInternal unit, CreateIncidentRequestWithSearch createRequest) : base(unit)
    {
        CreateRequest = createRequest;
    }

    ICadUnit ICadUnitTransactionValue.Unit => Unit;

    public CreateIncidentRequestWithSearch CreateRequest { get; }

    public ICadIncident? CreatedIncident
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _createdIncident;
            }
        }
        set
        {
            using (Lock.EnterScope())
            {
                _createdIncident = value;
            }
        }
    }

    /// <summary>
    /// Returns true only when no dispatch notification is required and the key equals the created
    /// incident's ID. For example, with the flag false and key equal to the recorded IncidentId, it
    /// returns true.
    /// </summary>
    public bool WillHandleDispatchingOfIncident([NotNullWhen(false)] string? key)
    {
        using (Lock.EnterScope())
        {
            return !RequireDispatchNotification
                   && key == _createdIncident?.IncidentId;
        }
    }

    public bool RequireDispatchNotification
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _requireDispatchNotification;
            }
        }
        set
        {
            using (Lock.EnterScope())
            {
                _requireDispatchNotification = value;
            }
        }
    }

    public bool IsUpdated
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _createdIncident is not null;
            }
        }
    }
}
