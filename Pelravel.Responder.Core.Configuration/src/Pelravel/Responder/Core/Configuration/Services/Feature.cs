/*
 * Names the switchable client features. Notes has value zero, so it is the default.
 */
namespace Pelravel.Responder.Core.Configuration.Services
{
    public enum Feature
    {
        Notes,
        Search,
        Cad,
        LocationServices,
        CommonQuery,
        Forms
    }
}
