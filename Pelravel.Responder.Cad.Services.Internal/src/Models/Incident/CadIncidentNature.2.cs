/*
 * Holds an incident's nature code, description, modifying circumstance and alarm level.
 * UpdateFromDto resolves the coded keys through the context's coded value source and copies the
 * rest, while UpdateNature and UpdateModifyingCircumstance set values directly from supplied
 * codes. Reads and the direct setters take the base Lock, and ContainsText matches a filter
 * against the display strings of both codes.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

using Core.Configuration.Models.Shared.CodeTable;
using Core.GatewayClients.Generated.Streaming;
using Infrastructure.Util.Filtering;
using Services;
using Cad.Services.Models.Incident;

public class CadIncidentNature : BaseIncidentSubModel, ICadIncidentNature
{
    private readonly ICadContextInternal _context;

    private Code _nature;
    public Code Nature
    {
        get
        {
            lock (Lock)
            {
                return _nature;
            }
        }
    }

    private string _description;
    public string Description
    {
        get
        {
            lock (Lock)
            {
                return _description;
            }
        }
    }

    private Code _modifyingCircumstance;
    public Code ModifyingCircumstance
    {
        get
        {
            lock (Lock)
            {
                return _modifyingCircumstance;
            }
        }
    }

    private string _modifyingCircumstanceAlias;
    public string ModifyingCircumstanceAlias
    {
        get
        {
            lock (Lock)
            {
                return _modifyingCircumstanceAlias;
            }
        }
    }

    private int? _alarmLevel;
    public int? AlarmLevel
    {
        get
        {
            lock (Lock)
            {
                return _alarmLevel;
            }
        }
    }


    public CadIncidentNature(
        ICadIncidentInternal parent,
        ICadContextInternal context) : base(parent)
    {
        _context = context;
    }

    public void UpdateFromDto(Nature dto, ICadUpdateContext updateContext)
    {
        _nature = _context.CodedValueSource.GetIncidentNature(dto.NatureKey);
        // With no DTO description, the nature code's display string is used; if both are missing,
        // the description is null.
        _description = dto.Description ?? _nature?.DisplayString();
        _modifyingCircumstance = _context.CodedValueSource.GetIncidentNatureModifyingCircumstance(dto.ModifyingcircumstanceKey);
        // The alias is taken only from the DTO, never from the code's display value, unlike
        // UpdateModifyingCircumstance.
        _modifyingCircumstanceAlias = dto.ModifyingcircumstanceAlias;
        _alarmLevel = dto.Alarmlevel;
    }

    public void UpdateNature(Code nature)
    {
        lock (Lock)
        {
            // Only the code changes; _description keeps whatever the last DTO gave it.
            _nature = nature;
        }
    }

    public void UpdateModifyingCircumstance(Code modCirc)
    {
        lock (Lock)
        {
            _modifyingCircumstance = modCirc;
            // The alias follows the new code's DisplayValue, so passing null clears both fields.
            _modifyingCircumstanceAlias = modCirc?.DisplayValue;
        }
    }

    public bool ContainsText(string textFilter)
    {
        lock (Lock)
        {
            // A null code passes null to the filter helper in its slot.
            return FilterUtil.ContainsAnyFilterText(textFilter, _nature?.DisplayString(), _modifyingCircumstance?.DisplayString());
        }
    }
}
