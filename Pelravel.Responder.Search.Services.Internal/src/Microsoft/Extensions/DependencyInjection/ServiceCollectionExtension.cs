/*
 * Holds a static class in the Microsoft dependency-injection namespace that declares no members.
 */
namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
}
