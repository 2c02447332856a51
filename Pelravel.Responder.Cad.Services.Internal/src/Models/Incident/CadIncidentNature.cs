/*
 * Holds the nature of an incident: a nature code, a free-text description, a modifying
 * circumstance with its alias, and an alarm level. Values come either from a Nature DTO, with
 * codes looked up lazily, or from local edits that set already-resolved codes directly. The
 * constructor stores no values, so every getter returns null until UpdateFromDto or an Update
 * method has run.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentNature : BaseIncidentSubModel,
    ICadIncidentNature,
    IFilterable
{
    private readonly ICadContextInternal _context;

    private Lazy<Code> _nature;
    private string _description;
    private Lazy<Code> _modifyingCircumstance;
    private string _modifyingCircumstanceAlias;
    private int? _alarmLevel;

    public Code Nature
    {
        get
        {
            lock (Lock)
            {
                return _nature?.Value;
            }
        }
    }

    public string Description
    {
        get
        {
            lock (Lock)
            {
                // Only a null description falls back to the nature code's display string; an empty
                // string is returned as is.
                return _description ?? _nature?.Value?.DisplayString();
            }
        }
    }

    public Code ModifyingCircumstance
    {
        get
        {
            lock (Lock)
            {
                return _modifyingCircumstance?.Value;
            }
        }
    }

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

    public CadIncidentNature(ICadIncidentInternal parent, ICadContextInternal context) :
        base(parent)
    {
        _context = context;
    }

    public void UpdateFromDto(Nature dto, ICadUpdateContext updateContext)
    {
        // The lambdas capture dto, so each lookup uses this DTO's keys even though it runs later.
        _nature = new Lazy<Code>(() => _context.CodedValueSource.GetIncidentNature(dto.NatureKey));
        _description = dto.Description;
        _modifyingCircumstance = new Lazy<Code>(() =>
            _context.CodedValueSource.GetIncidentNatureModifyingCircumstance(dto.ModifyingcircumstanceKey));
        _modifyingCircumstanceAlias = dto.ModifyingcircumstanceAlias;
        _alarmLevel = dto.Alarmlevel;
    }

    public void UpdateNature(Code nature)
    {
        lock (Lock)
        {
            // Uses the Lazy constructor that takes a value, so the code is already resolved and no
            // lookup runs; a null code yields a null Nature.
            _nature = new Lazy<Code>(nature);
        }
    }

    public void UpdateModifyingCircumstance(Code modCirc)
    {
        lock (Lock)
        {
            _modifyingCircumstance = new Lazy<Code>(modCirc);
            // The alias is kept in step with the new code, and a null code clears it.
            _modifyingCircumstanceAlias = modCirc?.DisplayValue;
        }
    }

    public bool ContainsText(string textFilter)
    {
        lock (Lock)
        {
            // Only the two code display strings are searched; the description and alias are not
            // matched.
            return FilterUtil.ContainsAnyFilterText(textFilter, _nature?.Value?.DisplayString(), _modifyingCircumstance?.Value?.DisplayString());
        }
    }
}
