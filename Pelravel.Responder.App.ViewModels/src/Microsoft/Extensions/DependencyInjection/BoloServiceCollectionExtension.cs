/*
 * Adds the BOLO screens to a service collection: the BOLO screen and its home list, the list
 * items, the expanded item with its overview and subject sections and their fields, the media
 * preview with its photos, and the navigation menu item. Every entry is transient; the menu item
 * is added under its base type, so the main navigation gathers it with the other parts' items.
 */
using Pelravel.Responder.App.ViewModels.Bolo;
using Pelravel.Responder.App.ViewModels.Bolo.Fields;
using Pelravel.Responder.App.ViewModels.Bolo.Items;
using Pelravel.Responder.App.ViewModels.Bolo.Media;
using Pelravel.Responder.App.ViewModels.Bolo.MenuItems;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Microsoft.Extensions.DependencyInjection;

public static class BoloServiceCollectionExtension
{
    public static IServiceCollection AddBoloViewModelComponents(this IServiceCollection services)
    {
        services.AddTransient<BoloMainViewModel>();
        services.AddTransient<BoloHomeViewModel>();
        services.AddTransient<BoloViewModel>();
        services.AddTransient<BoloExpandedViewModel>();
        services.AddTransient<BoloSectionOverviewViewModel>();
        services.AddTransient<BoloSectionGeneralSubjectViewModel>();
        services.AddTransient<BoloSectionPersonViewModel>();
        services.AddTransient<BoloSectionVehicleViewModel>();
        services.AddTransient<BoloPrimitiveTextFieldViewModel>();
        services.AddTransient<BoloPrimitiveImagesFieldViewModel>();
        services.AddTransient<BoloMediaPreviewViewModel>();
        services.AddTransient<BoloPhotoViewModel>();
        services.AddTransient<NavigationMenuItem, BoloNavigationMenuItem>();

        return services;
    }
}
