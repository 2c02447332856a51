/*
 * Tracks one signed-in session's user, current unit, monitored and coverage area keys and agency
 * key, each read under a private lock. TryUpdateFromDto takes a server session record and copies
 * its state only when the record's SessionId equals this session's id; otherwise it clears the
 * valid flag. On a match it then swaps in a new current-unit wrapper, and it raises a contents
 * change in both cases. Booking off is passed to the current-session service with this id.
 */
#nullable enable
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Session;

public class CadSession : CadEntityBase, ICadSession
{
    private readonly ICadCurrentSessionInternal _currentSession;
    private readonly ICadContextInternal _context;
    private readonly string _id;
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

    public bool TryUpdateFromDto(Session? session, ICadUpdateContext updateContext)
    {
        bool isValid;
        lock (_lock)
        {
            // On a mismatch only the valid flag changes; the user, areas, agency key and current
            // unit keep their last values.
            if (_id == session?.SessionId)
            {
                UpdateFromDtoUnsafe(session);
                isValid = true;
            }
            else
            {
                _isValid = false;
                isValid = false;
            }
        }

        if (isValid)
        {
            // Runs after the lock is released and only on a match; the notification below fires on
            // both branches.
            UpdateUnit(session!.Unit, updateContext);
        }

        FireContentsChanged(updateContext);
        return isValid;
    }

    private void UpdateFromDtoUnsafe(Session session)
    {
        _isValid = true;
        _cadCurrentUser = new CadCurrentUser(session.CadUser!);
        // ToHashSet copies the keys into a new set, and a missing area list leaves the property
        // null rather than empty.
        _monitorAreas = session.MonitorAreas?.AreaKeys?.ToHashSet();
        _coverageAreas = session.Assignments?.AreaKeys?.ToHashSet();
        _cadUserAgencyKey = session.CadUserAgencyKey;
    }

    private void UpdateUnit(UnitHandle? unitHandle, ICadUpdateContext updateContext)
    {
        // A new wrapper is built on every update, even when the handle names the same unit as
        // before.
        var newUnit = new CadCurrentUnit(unitHandle, _context, updateContext);
        var oldUnit = _currentUnit;
        _currentUnit = newUnit;
        // Both wrappers get the new handle's key, the new one first, and the old wrapper's
        // reference is released only after both calls.
        newUnit.UpdateIsCurrent(unitHandle?.Key, updateContext);
        oldUnit?.UpdateIsCurrent(unitHandle?.Key, updateContext);
        oldUnit?.RemoveReference();
    }

    /// <inheritdoc/>
    public Task<CadResult> BookOffAsync(bool keepUnitActive)
    {
        // No session field changes here; IsValid and the unit are refreshed only through
        // TryUpdateFromDto.
        return _currentSession.BookOffAsync(_id, keepUnitActive);
    }
}
