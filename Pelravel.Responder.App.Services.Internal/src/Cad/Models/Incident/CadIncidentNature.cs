/*
 * Holds an incident's nature code, description, modifying circumstance and alarm level, which come
 * either from a streamed Nature DTO or from codes set directly. UpdateFromDto stores each code key
 * as a deferred lookup against the context's coded value source, so a code table is searched only
 * when Nature or ModifyingCircumstance is first read. UpdateNature and UpdateModifyingCircumstance
 * replace those lookups with codes that are already known. Every getter reads under the base
 * sub-model's Lock, and ContainsText matches filter text against the display strings of both
 * codes.
 */
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentNature(ICadIncidentInternal parent, ICadContextInternal context)
: BaseIncidentSubModel(parent), ICadIncidentNature, IFilterable
{
    private readonly ICadContextInternal _context = context;
    /// <summary>
    /// Null until the first update; after that it is a Lazy that wraps either a pending code-table
    /// lookup or a fixed code.
    /// </summary>
    private Lazy<Code?>? _nature;
    private string? _description;
    private Lazy<Code?>? _modifyingCircumstance;
    private string? _modifyingCircumstanceAlias;
    private int? _alarmLevel;

    public Code? Nature
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _nature?.Value;
            }
        }
    }
    public string? Description
    {
        get
        {
            using (Lock.EnterScope())
            {
                // A description from the DTO wins; if it is null, the nature code's display string
                // is used, preferring its display value, and a missing code gives null.
                return _description
                    ?? _nature?.Value?.DisplayStringPreferDisplayValue();
            }
        }
    }

    public Code? ModifyingCircumstance
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _modifyingCircumstance?.Value;
            }
        }
    }

    /// <summary>
    /// This is the value that comes from the incident record.
    /// </summary>
    public string? ModifyingCircumstanceAlias
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _modifyingCircumstanceAlias;
            }
        }
    }

    public int? AlarmLevel
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _alarmLevel;
            }
        }
    }

    public void UpdateFromDto(Nature dto, ICadUpdateContext updateContext)
    {
        // The lambda captures this dto, so a later first read still resolves this update's key;
        // the lookup runs once and its result is cached by the Lazy.
        _nature = new(() => _context.CodedValueSource.GetIncidentNature(dto.NatureKey));
        _description = dto.Description;
        _modifyingCircumstance = new(() => _context.CodedValueSource.GetIncidentNatureModifyingCircumstance(dto.ModifyingcircumstanceKey));
        _modifyingCircumstanceAlias = dto.ModifyingcircumstanceAlias;
        _alarmLevel = dto.Alarmlevel;
    }

    public void UpdateNature(Code? nature)
    {
        using (Lock.EnterScope())
        {
            // The Lazy value constructor is already evaluated, so no lookup ever runs, and a null
            // code simply reads back as null.
            _nature = new(nature);
        }
    }
    public void UpdateModifyingCircumstance(Code? modCirc)
    {
        using (Lock.EnterScope())
        {
            _modifyingCircumstance = new(modCirc);
            // The alias tracks the new code's display value, so passing null clears both the code
            // and its alias.
            _modifyingCircumstanceAlias = modCirc?.DisplayValue;
        }
    }
    
    public bool ContainsText(string textFilter)
    {
        using (Lock.EnterScope())
        {
            // Matches when either the nature display string (preferring the display value) or the
            // modifying circumstance display string contains the filter text; a missing code
            // contributes null.
            return FilterUtil.ContainsAnyFilterText(textFilter,
                Nature?.DisplayStringPreferDisplayValue(),
                ModifyingCircumstance?.DisplayString());
        }
    }
}
