/*
 * Declares a static class with no members in the dependency-injection namespace, so it adds no
 * registrations.
 */
namespace Microsoft.Extensions.DependencyInjection;

public static class RecordsServiceCollectionExtension
{
}
