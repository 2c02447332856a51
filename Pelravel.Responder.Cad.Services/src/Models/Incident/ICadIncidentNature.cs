/*
 * Incident nature: a required nature code, an optional description, a modifying circumstance as
 * code and alias, and an optional alarm level.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Models.Incident
{
    public interface ICadIncidentNature : IFilterable
    {
        Code Nature { get; }
        string? Description { get; }
        Code? ModifyingCircumstance { get; }
        string? ModifyingCircumstanceAlias { get; }
        int? AlarmLevel { get; }
    }
}
