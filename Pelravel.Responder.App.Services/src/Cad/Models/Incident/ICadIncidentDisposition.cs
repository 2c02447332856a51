/*
 * Filterable disposition record with a key, a code, a comment, a unit call sign and an optional
 * time entered.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentDisposition : IFilterable
{
    string Id { get; }
    string DispositionKey { get; }
    Code DispositionCode { get; }
    string Comment { get; }
    DateTimeOffset? WhenCadDispositionEntered { get; }
    string UnitCallSign { get; }
}
