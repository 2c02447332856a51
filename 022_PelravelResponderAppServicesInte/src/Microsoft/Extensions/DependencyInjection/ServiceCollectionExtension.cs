/*
 * Declares an empty static class in the dependency-injection namespace, and it registers no
 * services.
 */
namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
}
