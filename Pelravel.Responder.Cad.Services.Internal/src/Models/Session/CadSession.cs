/*
 * Holds one signed-in session's state: the current user, current unit, monitored and coverage area
 * keys and agency key, each read under a shared lock. TryUpdateFromDto refreshes that state from a
 * server session record whose id matches, or invalidates the session otherwise, then replaces the
 * current unit and raises a change notification. Booking off is delegated to the current-session
 * service with this session's id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Core.DataModel.Services.Base;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Session;

public class CadSession : CadEntityBase, ICadSession
{
    private readonly ICadCurrentSessionInternal _currentSession;
    private readonly ICadContextInternal _context;
    private readonly string _id;
    
    /// <summary>
    /// Every getter below takes this lock to read a single field.
    /// </summary>
    private readonly object _lock = new();
    
    private bool _isValid;
    private CadCurrentUnit? _currentUnit;
    private ICadCurrentUser? _cadCurrentUser;
    
    private IReadOnlySet<string>? _monitorAreas;
    private IReadOnlySet<string>? _coverageAreas;
    private string? _cadUserAgencyKey;

    public CadSession(ICadCurrentSessionInternal currentSession, ICadContextInternal context, string id)
    {
        _currentSession = currentSession;
        _context = context;
        _id = id;
    }

    public string Id => _id;

    public bool IsValid
    {
        get
        {
            lock (_lock)
            {
                return _isValid;
            }
        }
    }

    public ICadCurrentUnit? CurrentUnit
    {
        get
        {
            lock (_lock)
            {
                return _currentUnit;
            }
        }
    }

    public ICadCurrentUser? CurrentUser
    {
        get
        {
            lock (_lock)
            {
                return _cadCurrentUser;
            }
        }
    }

    public IReadOnlySet<string>? MonitorAreas
    {
        get
        {
            lock (_lock)
            {
                return _monitorAreas;
            }
        }
    }

    public IReadOnlySet<string>? CoverageAreas
    {
        get
        {
            lock (_lock)
            {
                return _coverageAreas;
            }
        }
    }

    public string? CadUserAgencyKey
    {
        get
        {
            lock (_lock)
            {
                return _cadUserAgencyKey;
            }
        }
    }

    public bool TryUpdateFromDto(Core.GatewayClients.Generated.Cad.Session? session, ICadUpdateContext updateContext)
    {
        var returnResult = false;
        lock (_lock)
        {
            // A null record and a record whose SessionId differs from this id both take the invalidate
            // branch.
            if (session != null && _id == session.SessionId)
            {
                UpdateFromDtoUnsafe(session);
                returnResult = true;
            }
            else
            {
                // The incoming unit key decides whether the old unit keeps its current flag, and the
                // old unit's reference is then released.
                InvalidateSession(session?.Unit, updateContext);
                returnResult = false;
            }
            
            if (returnResult)
            {
                // This runs only on a match, so a mismatched record never replaces the current unit;
                // the notification below fires either way.
                UpdateUnit(session!.Unit, updateContext);
            }
        }
        
        FireContentsChanged(updateContext);
        return returnResult;
    }

    private void UpdateFromDtoUnsafe(Core.GatewayClients.Generated.Cad.Session session)
    {
        _isValid = true;
        _cadCurrentUser = new CadCurrentUser(session.CadUser);
        // Missing area lists leave these properties null rather than empty.
        _monitorAreas = session.MonitorAreas?.AreaKeys?.ToHashSet();
        _coverageAreas = session.Assignments?.AreaKeys?.ToHashSet();
        _cadUserAgencyKey = session.CadUserAgencyKey;
    }

    private void InvalidateSession(UnitHandle? unitHandle, ICadUpdateContext updateContext)
    {
        _isValid = false;
        _currentUnit?.UpdateIsCurrent(unitHandle?.Key, updateContext);
        _currentUnit?.RemoveReference();
    }

    private void UpdateUnit(UnitHandle? unitHandle, ICadUpdateContext updateContext)
    {
        var cadCurrentUnit = new CadCurrentUnit(unitHandle, _context, updateContext);
        
        // Example: when switching from unit A to unit B, each wrapper compares its entity's UnitId
        // with B's key, so A's flag becomes false and B's becomes true; if both handles name the
        // same unit, the flag stays true.
        var oldUnit = _currentUnit;
        _currentUnit = cadCurrentUnit;
        oldUnit?.UpdateIsCurrent(unitHandle?.Key, updateContext);
        cadCurrentUnit.UpdateIsCurrent(unitHandle?.Key, updateContext);
        
        // dispose after updates are complete
        oldUnit?.RemoveReference();
    }
    
    #region API Calls

    /// <summary>
    /// Forwards to the current-session service; no session field is changed here.
    /// </summary>
    public Task<CadResult> BookOffAsync(bool keepUnitActive) => _currentSession.BookOffAsync(_id, keepUnitActive);
  
    #endregion
}
