/*
 * Bundles the services that form fields and behaviours need into one object, so a field takes a
 * single context instead of many constructor arguments. All members are set once in the
 * constructor and exposed read-only. The only logic is deferred resolution of the field factory
 * and the choice of label type in CreateLabel, which returns a culture-aware label or a fixed one
 * depending on whether translations are supplied.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Converters;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Context;

public class FieldContext : IFieldContext
{
    /// <summary>
    /// Holds the field factory unresolved; it is created only on the first read of FieldFactory, so
    /// building the context does not also build the factory.
    /// </summary>
    private readonly Lazy<IFieldFactory> _lazyFieldFactory;

    public FieldContext(
        ILoggerFactory loggerFactory,
        IJsonPathUtils pathUtils,
        ICultureService cultureService,
        ICodeTableService codeTableService,
        IExpressionEvaluator expressionEvaluator,
        IPredicateFactory predicateFactory,
        IFieldBehaviourFactory fieldBehaviourFactory,
        Lazy<IFieldFactory> lazyFieldFactory,
        IRichTextFieldValueConverter richTextFieldValueConverter,
        ITimeProvider timeProvider,
        IIdentitySource identitySource)
    {
        LoggerFactory = loggerFactory;
        PathUtils = pathUtils;
        CultureService = cultureService;
        CodeTableService = codeTableService;
        ExpressionEvaluator = expressionEvaluator;
        PredicateFactory = predicateFactory;
        BehaviourFactory = fieldBehaviourFactory;
        _lazyFieldFactory = lazyFieldFactory;
        RichTextFieldValueConverter = richTextFieldValueConverter;
        TimeProvider = timeProvider;
        IdentitySource = identitySource;
    }

    public ILoggerFactory LoggerFactory { get; }
    public IJsonPathUtils PathUtils { get; }
    public ICultureService CultureService { get; }
    public ICodeTableService CodeTableService { get; }
    public IExpressionEvaluator ExpressionEvaluator { get; }
    public IPredicateFactory PredicateFactory { get; }
    /// <summary>
    /// Every read returns the same instance, since Lazy creates its value once and caches it.
    /// </summary>
    public IFieldFactory FieldFactory => _lazyFieldFactory.Value;
    public IFieldBehaviourFactory BehaviourFactory { get; }
    public IRichTextFieldValueConverter RichTextFieldValueConverter { get; }
    public ITimeProvider TimeProvider { get; }
    public IIdentitySource IdentitySource { get; }
    /// <summary>
    /// Any non-null translations collection, even an empty one, yields a LocalisedLabel bound to
    /// CultureService; only null gives a StaticDynamicLabel that always shows defaultLabel. For
    /// example, passing an empty list still produces a LocalisedLabel, just with an empty
    /// translation dictionary.
    /// </summary>
    public IDynamicLabel CreateLabel(string defaultLabel, ICollection<Translation>? translations = null)
    {
        IDynamicLabel result;

        if (translations != null)
        {
            result = new LocalisedLabel(defaultLabel, translations.ToTranslationDictionary(), CultureService);
        }
        else
        {
            result = new StaticDynamicLabel(defaultLabel);
        }

        return result;
    }
}
