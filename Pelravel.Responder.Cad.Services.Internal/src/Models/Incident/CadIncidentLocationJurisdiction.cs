/*
 * Holds the beat, area and sector keys of a location's jurisdiction and resolves beat and area to
 * code-table entries on first read. The keys are copied from the Address DTO on every update. New
 * Lazy lookups replace the old ones, so a changed key is looked up again rather than served from
 * an earlier result.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentLocationJurisdiction : BaseIncidentSubModel,
    ICadIncidentLocationJurisdiction
{
    private readonly ICadContextInternal _context;

    private string _beatKey;
    private string _areaKey;
    private string _sectorKey;
    private Lazy<Code> _beat;
    private Lazy<Code> _area;

    public CadIncidentLocationJurisdiction(ICadIncidentInternal incident, Address addressDto,
        ICadUpdateContext updateContext, ICadContextInternal context)
        : base(incident)
    {
        _context = context;
        UpdateFromDto(addressDto, updateContext);
    }

    public void UpdateFromDto(Address addressDto, ICadUpdateContext context)
    {
        // A DTO with no Jurisdiction leaves all three keys null rather than failing.
        _beatKey = addressDto.Jurisdiction?.BeatKey;
        _areaKey = addressDto.Jurisdiction?.AreaKey;
        _sectorKey = addressDto.Jurisdiction?.SectorKey;

        // The lambdas read the fields, not locals, so a lookup uses whatever key the field holds
        // when Value is first read. Sector has no code lookup; only its key is kept.
        _area = new Lazy<Code>(() => _context.CodedValueSource.GetIncidentArea(_areaKey));
        _beat = new Lazy<Code>(() => _context.CodedValueSource.GetIncidentBeat(_beatKey));
    }

    public string BeatKey
    {
        get
        {
            lock (Lock)
            {
                return _beatKey;
            }
        }
    }

    public string AreaKey
    {
        get
        {
            lock (Lock)
            {
                return _areaKey;
            }
        }
    }

    public string SectorKey
    {
        get
        {
            lock (Lock)
            {
                return _sectorKey;
            }
        }
    }

    public Code Beat
    {
        get
        {
            lock (Lock)
            {
                return _beat?.Value;
            }
        }
    }

    public Code Area
    {
        get
        {
            lock (Lock)
            {
                return _area?.Value;
            }
        }
    }
}
