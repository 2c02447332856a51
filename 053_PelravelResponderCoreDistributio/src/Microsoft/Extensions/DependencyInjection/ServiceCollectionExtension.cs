namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
}
