/*
 * Filterable nature of an incident: a nature code and description, a modifying circumstance as a
 * code and an alias, and an optional alarm level.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentNature : IFilterable
{
    Code Nature { get; }
    string Description { get; }
    Code ModifyingCircumstance { get; }
    string ModifyingCircumstanceAlias { get; }
    int? AlarmLevel { get; }
}
