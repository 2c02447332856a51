/*
 * An immutable value that pairs an alert's id and label with its level, all set by the
 * constructor.
 */
namespace Pelravel.Responder.App.Services.Search.Models;

public readonly struct SearchAlert
{
    public SearchAlert(string id, string label, SearchAlertLevel alertLevel)
    {
        Id = id;
        Label = label;
        AlertLevel = alertLevel;
    }

    public string Id { get; }
    public string Label { get; }
    public SearchAlertLevel AlertLevel { get; }
}
