/*
 * Holds the state of one dispatch session, named by the id it was built with, and refreshes it
 * from session DTOs. TryUpdateFromDto is the only path that changes it. A DTO with a matching id
 * replaces the user, the area sets and the agency key, then swaps in a new current-unit object.
 * Any other DTO invalidates the session instead. The getters read the fields under one lock, and
 * book-off is handed to the current-session service with this session's id.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Session;

public class CadSession(
    ICadCurrentSessionInternal currentSession,
    ICadContextInternal context,
    string id)
    : CadEntityBase, ICadSession
{
    private readonly string _id = id;
    private bool _isValid;
    private CadCurrentUnit? _currentUnit;
    private ICadCurrentUser? _cadCurrentUser;
    private IReadOnlySet<string>? _monitorAreas;
    private IReadOnlySet<string>? _coverageAreas;
    private string? _cadUserAgencyKey;
    /// <summary>
    /// Every public getter below takes this lock before reading its field.
    /// </summary>
    private readonly object _lock = new();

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

    /// <summary>
    /// Returns true only when the DTO is non-null and carries this session's id; any other input, a
    /// null DTO included, invalidates the session and returns false.
    /// </summary>
    public bool TryUpdateFromDto(Core.GatewayClients.Generated.Cad.Session? session, ICadUpdateContext updateContext)
    {
        bool successful;
        if (session != null && _id == session.SessionId)
        {
            UpdateFromDtoUnsafe(session);
            successful = true;
        }
        else
        {
            // For a null DTO the unit key handed on is null.
            InvalidateSession(session?.Unit, updateContext);
            successful = false;
        }

        if (successful)
        {
            UpdateUnit(session!.Unit, updateContext);
        }

        // Runs on both paths, so listeners are told about an invalidation as well as an update.
        FireContentsChanged(updateContext);

        return successful;
    }

    private void UpdateFromDtoUnsafe(Core.GatewayClients.Generated.Cad.Session session)
    {
        _isValid = true;
        _cadCurrentUser = new CadCurrentUser(session.CadUser);
        // A DTO without area lists gives empty sets, so these properties are null only before the
        // first successful update.
        _monitorAreas = session.MonitorAreas?.AreaKeys?.ToHashSet() ?? [];
        _coverageAreas = session.Assignments?.AreaKeys?.ToHashSet() ?? [];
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
        CadCurrentUnit update = new(unitHandle, context, updateContext);
        CadCurrentUnit? prev = _currentUnit;
        _currentUnit = update;
        // The previous unit is told the new key before the new unit is, and it is released last,
        // once the field already points at its replacement.
        prev?.UpdateIsCurrent(unitHandle?.Key, updateContext);
        update.UpdateIsCurrent(unitHandle?.Key, updateContext);
        prev?.RemoveReference();
    }

    public Task<CadResult> BookOffAsync(bool keepUnitActive) => currentSession.BookOffAsync(_id, keepUnitActive);
}
