/*
 * Bundles the shared services that field objects use (logging, JSON path helpers, culture, code
 * tables, expression evaluation, predicates and behaviours) into one object that is passed to
 * field constructors. It also builds their labels. The field factory is the only service held
 * lazily. It is resolved the first time FieldFactory is read, not when this context is
 * constructed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Context;

public class FieldContext : IFieldContext
{
    /// <summary>
    /// Lazy, so constructing this context does not require the field factory to exist yet. The
    /// factory is created on the first read of FieldFactory.
    /// </summary>
    private readonly Lazy<IFieldFactory> _lazyFieldFactory;

    public FieldContext(ILoggerFactory loggerFactory, IJsonPathUtils pathUtils, ICultureService cultureService, ICodeTableService codeTableService,
        IExpressionEvaluator expressionEvaluator, IPredicateFactory predicateFactory, IFieldBehaviourFactory fieldBehaviourFactory, Lazy<IFieldFactory> lazyFieldFactory)
    {
        LoggerFactory = loggerFactory;
        PathUtils = pathUtils;
        CultureService = cultureService;
        CodeTableService = codeTableService;
        ExpressionEvaluator = expressionEvaluator;
        PredicateFactory = predicateFactory;
        BehaviourFactory = fieldBehaviourFactory;
        _lazyFieldFactory = lazyFieldFactory;
    }

    public ILoggerFactory LoggerFactory { get; }

    public IJsonPathUtils PathUtils { get; }

    public ICultureService CultureService { get; }

    public ICodeTableService CodeTableService { get; }

    public IExpressionEvaluator ExpressionEvaluator { get; }

    public IPredicateFactory PredicateFactory { get; }

    public IFieldBehaviourFactory BehaviourFactory { get; }

    public IFieldFactory FieldFactory => _lazyFieldFactory.Value;

    public IDynamicLabel CreateLabel(string defaultLabel, ICollection<Translation> translations = null)
    {
        // Any non-null translations collection, even an empty one, produces a LocalisedLabel built
        // from the translation dictionary and the culture service. Only a null collection produces
        // a StaticDynamicLabel holding just the default text.
        IDynamicLabel label = translations != null ? new LocalisedLabel(defaultLabel,
            translations.ToTranslationDictionary(), CultureService) : new StaticDynamicLabel(defaultLabel);
        return label;
    }
}
