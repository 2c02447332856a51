/*
 * Registers the view models, factories, address dialog inputs, change tracker, entity search,
 * magic mode and entity copy service that the data-entry screens resolve from a dependency
 * injection container. One extension method adds everything in a single fluent chain and returns
 * the same collection. Every view model is transient, so each resolution builds a fresh instance
 * with no shared state. The entity copy service is a singleton, so one instance is shared by all
 * consumers. The class sits in the Microsoft.Extensions.DependencyInjection namespace, so callers
 * need no extra using directive.
 */
using Microsoft.Extensions.DependencyInjection;

using Pelravel.Responder.Core.DataModel.ViewModels.ChangeTracking;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Provides extension methods for registering view models and related components in the dependency injection container.
/// </summary>
/// <remarks>Use these methods to add view models for forms, fields, dialogs, and search functionality to your
/// application's service collection. This enables standardized resolution of view models that follow MVVM patterns,
/// supporting scenarios such as data entry forms, magic mode tools, and interactive address input. All registrations are
/// transient unless otherwise specified, ensuring that each request for a view model returns a new instance.</remarks>
public static class ServiceCollectionExtension
{
    /// <summary>
    /// Registers view model components for the Data Model layer in the dependency injection container.
    /// </summary>
    /// <remarks>
    /// Call this method during application startup to ensure all Data Model view models are available for
    /// resolution when required by the application. This method adds transient registrations for factories and
    /// view models such as FieldViewModelFactory, SectionViewModelFactory, ListItemChoiceDeleteDialogViewModel,
    /// AddressFieldDialogViewModel, SignatureFieldDialogViewModel, AddressFieldSearchViewModel,
    /// AddressFieldManualViewModel, and AddressFieldMapViewModel, and a singleton registration for the
    /// entity copy service. If this method is not called, attempts to resolve these view models will fail.
    /// </remarks>
    /// <param name="services">The service collection to which the Data Model view model components will be added. Cannot be null.</param>
    /// <returns>The same service collection instance, enabling fluent chaining of service registrations.</returns>
    public static IServiceCollection AddDataModelViewModelComponents(
        this IServiceCollection services)
    {
        // Three implementations are added under IAddressFieldInputViewModel. Resolving
        // IEnumerable<IAddressFieldInputViewModel> returns search, manual and map in that order.
        // Resolving a single IAddressFieldInputViewModel returns the last one registered, the map
        // view model. AddressFieldSearchViewModel is also registered as its own concrete type, so
        // the two registrations produce separate instances. AddTransient does not remove
        // duplicates, so calling this method twice would yield six address inputs.
        services
            .AddTransient<IFieldViewModelFactory, FieldViewModelFactory>()
            .AddTransient<ISectionViewModelFactory, SectionViewModelFactory>()
            .AddTransient<ListItemChoiceDeleteDialogViewModel>()
            .AddTransient<AddressFieldDialogViewModel>()
            .AddTransient<SignatureFieldDialogViewModel>()
            
            // Address dialog input view models
            // The order of registration is important; the SearchInputViewModel should
            // be the first one since it's the default view shown when a user opens the address dialog
            .AddTransient<IAddressFieldInputViewModel, AddressFieldSearchViewModel>()
            .AddTransient<IAddressFieldInputViewModel, AddressFieldManualViewModel>()
            .AddTransient<IAddressFieldInputViewModel, AddressFieldMapViewModel>()
            
            .AddTransient<AddressFieldJurisdictionFormViewModel>()
            .AddTransient<AddressFieldJurisdictionDialogViewModel>()
            .AddTransient<AddressFieldSearchViewModel>()
            .AddTransient<IFormViewModelContext, FormViewModelContext>()
            .AddTransient<IFieldChangeTrackerViewModel, FieldChangeTrackerViewModel>()
            .AddTransient<EntitySearchViewModel>()
            .AddTransient<IMagicModeViewModel, MagicModeViewModel>()
            .AddSingleton<IEntityCopyService, EntityCopyService>();

        // No provider is built here; the registrations take effect only when the caller builds one
        // from this collection.
        return services;
    }
}
