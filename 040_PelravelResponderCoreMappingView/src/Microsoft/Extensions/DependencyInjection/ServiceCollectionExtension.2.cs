using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceCollectionExtension
    {
        public static IServiceCollection AddMapViewModelComponents(this IServiceCollection services)
        {
            services.AddTransient<SetFeatureLayersDialog>();

            return services;
        }
    }
}
