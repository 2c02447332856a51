/*
 * A static class in the dependency-injection namespace that is empty and registers no services.
 */
namespace Microsoft.Extensions.DependencyInjection;

public static class SearchServiceCollectionExtension
{
}
