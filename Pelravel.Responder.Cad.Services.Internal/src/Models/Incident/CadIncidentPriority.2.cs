/*
 * Holds an incident's priority text and a numeric sort order looked up from provisioning by agency
 * key and priority. The order is filled in lazily on read when it is still missing.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

using Services;
using Cad.Services.Models.Incident;

public class CadIncidentPriority : BaseIncidentSubModel, ICadIncidentPriority
{
    private readonly ICadContextInternal _context;

    public CadIncidentPriority(
        ICadIncidentInternal parent,
        ICadContextInternal context) : base(parent)
    {
        _context = context;
    }

    private string _value;

    private int? _order;

    public int Order
    {
        get
        {
            lock (Lock)
            {
                return GetPriorityOrderUnsafe();
            }
        }
    }

    public string Value
    {
        get
        {
            lock (Lock)
            {
                return _value;
            }
        }
    }

    private string _agencyKey;

    internal void UpdatePriority(ICadUpdateContext updateContext, string agencyKey, string priority)
    {
        _agencyKey = agencyKey;
        _value = priority;
        // If Provisioning is null the order stays null, and the next Order read retries the
        // lookup.
        _order = _context.ProvisioningService.Provisioning?.GetPriorityOrder(agencyKey, priority);
    }

    internal void UpdatePriority(ICadUpdateContext updateContext, string priority)
    {
        // Without an agency the order is fixed at 0, and any earlier _agencyKey is left as it was.
        _order = 0;
        _value = priority;
    }

    private int GetPriorityOrderUnsafe()
    {
        // Called under Lock by Order; the lookup is retried only when an agency is known, so with
        // a null order and a null agency it returns 0 without a lookup.
        if (_order == null && _agencyKey != null)
        {
            _order = _context.ProvisioningService.Provisioning?.GetPriorityOrder(_agencyKey, _value);
        }

        return _order ?? 0;
    }

    public void Reset(ICadUpdateContext updateContext)
    {
        // The agency key is kept, so the next Order read looks up that agency with a null priority
        // value.
        _value = null;
        _order = null;
    }
}
