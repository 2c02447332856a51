/*
 * Immutable name-value pair passed to tagging and returned by tag forms.
 */
namespace Pelravel.Responder.Core.Camera.Services.Tagging;

public readonly struct CameraTag(string name, string value)
{
    public string Name { get; } = name;
    public string Value { get; } = value;
}
