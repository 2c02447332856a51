/*
 * Registers the map view models with the container. The class sits in the container's namespace,
 * so callers need no extra import.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddMapViewModelComponents(this IServiceCollection services)
    {
        // Transient, so every resolve builds a fresh dialog.
        services.AddTransient<SetFeatureLayersDialog>();
        return services;
    }
}
