/*
 * Disposition on an incident: an optional id, a required key, an optional code and comment, and
 * when it was entered into CAD.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using System;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentDisposition
{
    public string? Id { get; }

    string DispositionKey { get; }
    Code? DispositionCode { get; }
    public string? Comment { get; }
    DateTimeOffset? WhenCadDispositionEntered { get; }
}
