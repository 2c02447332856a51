/*
 * A single incident comment; Author and CallSign may be null, while WhenEntered is a value type
 * and always present.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentComment
{
    string Key { get; }
    string Comment { get; }
    ICadPersonnel? Author { get; }
    string? CallSign { get; }
    DateTimeOffset WhenEntered { get; }
    bool IsPriority { get; }
}
