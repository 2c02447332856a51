using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.DataModel.ViewModels.ChangeTracking;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>Extension methods for adding responder services to an <see cref="IServiceCollection" />.</summary>
public static class ServiceCollectionExtension
{
    /// <summary>Adds transient components that create and manage data model view models for responder forms to the service collection.</summary>
    /// <param name="services">The service collection to add the services to.</param>
    public static IServiceCollection AddDataModelViewModelComponents(this IServiceCollection services)
    {
        return services
            .AddTransient<IFieldViewModelFactory, FieldViewModelFactory>()
            .AddTransient<ISectionViewModelFactory, SectionViewModelFactory>()
            .AddTransient<ListFieldItemDeleteDialogViewModel>()
            .AddTransient<AddressFieldDialogViewModel>()
            .AddTransient<SignatureFieldDialogViewModel>()
            .AddTransient<AddressFieldInputViewModelBase, AddressFieldSearchViewModel>()
            .AddTransient<AddressFieldInputViewModelBase, AddressFieldManualViewModel>()
            .AddTransient<AddressFieldInputViewModelBase, AddressFieldMapViewModel>()
            .AddTransient<AddressFieldSearchViewModel>()
            .AddTransient<IFormViewModelContext, FormViewModelContext>()
            .AddTransient<IFieldChangeTrackerViewModel, FieldChangeTrackerViewModel>()
            .AddTransient<EntitySearchViewModel>()
            .AddTransient<MagicModeViewModel>()
            .AddTransient<FormMagicModeViewModel>()
            .AddSingleton<IEntityCopyService, EntityCopyService>();
    }
}
