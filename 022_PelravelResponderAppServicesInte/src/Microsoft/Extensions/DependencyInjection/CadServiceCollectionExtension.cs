/*
 * Empty static class in the dependency-injection namespace; it has no members and registers
 * nothing.
 */
namespace Microsoft.Extensions.DependencyInjection;

public static class CadServiceCollectionExtension
{
}
