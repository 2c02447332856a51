/*
 * An empty static class in the Microsoft.Extensions.DependencyInjection namespace that defines no
 * members.
 */
namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
}
