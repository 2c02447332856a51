/*
 * Kinds of change reported for an entity: added, removed, changed or replaced.
 */
namespace Pelravel.Responder.Cad.Services.Services
{
    public enum EntityChangeType
    {
        Added,
        Removed,
        Changed,
        Replaced
    }
}
