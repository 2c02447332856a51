/*
 * Holds the beat, area and sector keys of a location's jurisdiction and resolves each to a code
 * through the context's coded value source. The keys are copied from the Address DTO on every
 * update. Each code is looked up on first read and cached until the next update replaces its lazy.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentLocationJurisdiction : BaseIncidentSubModel, ICadIncidentLocationJurisdiction
{
    private readonly ICadContextInternal _context;
    private string? _beatKey;
    private string? _areaKey;
    private string? _sectorKey;
    private Lazy<Code?>? _beat;
    private Lazy<Code?>? _area;
    private Lazy<Code?>? _sector;

    public CadIncidentLocationJurisdiction(
        ICadIncidentInternal incident,
        Address addressDto,
        ICadUpdateContext updateContext,
        ICadContextInternal context
    )
        : base(incident)
    {
        _context = context;
        UpdateFromDto(addressDto, updateContext);
    }

    /// <summary>
    /// A DTO without a Jurisdiction sets all three keys to null, and the lookups still run with
    /// null keys when the codes are read.
    /// </summary>
    public void UpdateFromDto(Address addressDto, ICadUpdateContext context)
    {
        _beatKey = addressDto.Jurisdiction?.BeatKey;
        _areaKey = addressDto.Jurisdiction?.AreaKey;
        _sectorKey = addressDto.Jurisdiction?.SectorKey;

        // The lambdas read the key fields when they are first evaluated, not when they are
        // created. Because keys and lazies are replaced together in this method, each lazy sees
        // the keys of its own update.
        _area = new Lazy<Code?>(() => _context.CodedValueSource.GetIncidentArea(_areaKey));
        _beat = new Lazy<Code?>(() => _context.CodedValueSource.GetIncidentBeat(_beatKey));
        _sector = new Lazy<Code?>(() => _context.CodedValueSource.GetIncidentSector(_sectorKey));
    }

    public string? BeatKey
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _beatKey;
        }
    }

    public string? AreaKey
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _areaKey;
        }
    }

    public string? SectorKey
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _sectorKey;
        }
    }

    public Code? Beat
    {
        get
        {
            using var _ = Lock.EnterScope();

            // The first read of Beat performs the lookup while the Lock is held.
            return _beat?.Value;
        }
    }

    public Code? Area
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _area?.Value;
        }
    }

    public Code? Sector
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _sector?.Value;
        }
    }
}
