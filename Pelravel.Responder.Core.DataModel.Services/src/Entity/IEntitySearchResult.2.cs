/*
 * One search hit for a master entity type, with optional alerts, an untyped payload and an
 * RMS-origin flag.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntitySearchResult
{
    string? Id { get; }
    MasterEntity MasterEntity { get; }
    IReadOnlyList<IEntityAlert>? Alerts { get; }
    object? Data { get; }
    bool IsRmsResult { get; }
}
