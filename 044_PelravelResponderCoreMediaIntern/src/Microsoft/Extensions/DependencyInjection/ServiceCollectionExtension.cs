/*
 * Declares an empty static class in the DI namespace; it registers no services.
 */
namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
}
