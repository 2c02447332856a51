/*
 * A single incident comment with key, text, optional author and call sign, entry time and priority
 * flag.
 */
using System;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentComment
{
    string Key { get; }
    string Comment { get; }
    ICadPersonnel? Author { get; }
    string? CallSign { get; }
    DateTimeOffset WhenEntered { get; }
    bool IsPriority { get; }
}
