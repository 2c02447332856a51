/*
 * Holds the incident's priority value and its sort order. UpdatePriority stores the value and a
 * deferred lookup of the order in the provisioning data for the given agency, so the order is
 * resolved at every read rather than at update time.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentPriority(ICadIncidentInternal parent, ICadContextInternal context)
    : BaseIncidentSubModel(parent), ICadIncidentPriority
{
    private readonly ICadContextInternal _context = context;
    private string? _value;
    private Func<int>? _order;
    private string? _agencyKey;
    
    /// <summary>
    /// This computes dynamically because the static source of the update of this data
    /// is dependent upon provisioning, and CadIncidentPriority doesn't have good information
    /// to determine if some or all of the provisioning data had updated.
    /// </summary>
    public int Order
    {
        get
        {
            using (Lock.EnterScope())
            {
                // Gives 0 before any update and after Reset; otherwise the order is looked up
                // again at every read.
                return _order?.Invoke() ?? 0;
            }
        }
    }
    
    public string? Value
    {
        get 
        {
            using (Lock.EnterScope())
            {
                return _value;
            }
        }
    }
    
    internal void UpdatePriority(ICadUpdateContext updateContext, string agencyKey, string priority)
    {
        _agencyKey = agencyKey;
        _value = priority;
        // Gives 0 when there is no provisioning data or no order is found; later provisioning
        // changes are seen at the next read of Order.
        _order = () => _context.ProvisioningService.Provisioning?.GetPriorityOrder(agencyKey, priority) ?? 0;
    }

    public void Reset(ICadUpdateContext updateContext)
    {
        // Clears the value and the order but leaves _agencyKey as it was.
        _value = null;
        _order = null;
    }
}
