/*
 * Registers the form engine: the factories that turn specs into configs, fields, sections,
 * behaviours, titles, predicates, calculations and value sources, the expression parser and
 * evaluator, the JSON path utilities, the shared field context, the entity workflows with their
 * searches and victim receipts, entity barcode parsing, and the one presence service that the
 * streaming connection and every form share. Every field built by the factories shares the one
 * field context, which reaches the field factory lazily. RMS searches run on the runner named by
 * the "EntitySearch" settings; the user's presence updates are sent on the runner named by the
 * "Presence" settings.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Converters;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Internal.Context;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Converters;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Title;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Internal.Json;
using Pelravel.Responder.Core.DataModel.Services.Internal.Presence;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddDataModelComponents(this IServiceCollection services)
    {
        services.AddOptions<EntitySearchSettings>().BindConfiguration("EntitySearch");

        services.AddSingleton<IJsonPathAccessor, JsonPathAccessor>();
        services.AddSingleton<IJsonPathUtils, JsonPathUtils>();

        services.AddSingleton<IExpressionFactory, AntlrExpressionFactory>();
        services.AddSingleton<IExpressionEvaluator, ExpressionEvaluator>();
        services.AddSingleton<IVariableValueSourceProvider, SpecVariableValueSourceProvider>();
        services.AddSingleton<IVariableValueSourceProvider, UserVariableValueSourceProvider>();
        services.AddSingleton<IValueSourceFactory, ValueSourceFactory>();
        services.AddSingleton<IPredicateFactory, PredicateFactory>();
        services.AddSingleton<ICalculationFactory, CalculationFactory>();
        services.AddSingleton<IFieldBehaviourFactory, FieldBehaviourFactory>();
        services.AddSingleton<IFormBehaviourFactory, FormBehaviourFactory>();
        services.AddSingleton<IFormTitleFactory, FormTitleFactory>();
        services.AddSingleton<IRichTextFieldValueConverter, RichTextFieldValueConverter>();
        services.AddSingleton<IFieldContext, FieldContext>();
        services.AddSingleton<IFieldConfigFactory, FieldConfigFactory>();
        services.AddSingletonWithLazy<IFieldFactory, FieldFactory>();
        services.AddSingleton<ISectionFactory, SectionFactory>();
        services.AddSingleton<IAddressFieldManualInputFormFactory, AddressFieldManualInputFormFactory>();

        services.AddSingleton<ISearchableEntityBindings, ISessionAware, SearchableEntityBindings>();
        services.AddTransientWithServiceFactory<IInternalEntitySearch, EntitySearch>();
        services.AddTransientWithServiceFactory<IInternalVictimReceiptWorkflow, VictimReceiptWorkflow>();
        services.AddSingleton<IEntityWorkflowFactory, EntityWorkflowFactory>();

        services.AddSingleton<BarcodeParser.Barcode>();
        services.AddSingleton<IEntityBarcodeDataConverter, EntityBarcodeDataConverter>();
        services.AddSingleton<IEntityBarcodeParsingService, EntityBarcodeParsingService>();

        services.AddOptions<PresenceSettings>().BindConfiguration("Presence");
        services.AddSingleton<IPresenceService, PresenceService>();
        return services;
    }
}
