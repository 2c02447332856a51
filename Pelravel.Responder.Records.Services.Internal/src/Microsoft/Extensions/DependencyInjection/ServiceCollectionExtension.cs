namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Add dependency injection extensions to the <see cref="IServiceCollection"/>
    /// </summary>
    public static class ServiceCollectionExtension
    {
    }
}
