/*
 * How an entity changed: added, removed, changed or replaced.
 */
namespace Pelravel.Responder.App.Services.Cad.Services;

public enum EntityChangeType
{
    Added,
    Removed,
    Changed,
    Replaced
}
