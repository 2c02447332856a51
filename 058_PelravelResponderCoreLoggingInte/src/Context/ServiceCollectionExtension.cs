/*
 * Declares an empty static class that registers nothing.
 */
namespace Pelravel.Responder.Core.Logging.Internal.Upload.Context
{
    public static class ServiceCollectionExtension
    {
    }
}
