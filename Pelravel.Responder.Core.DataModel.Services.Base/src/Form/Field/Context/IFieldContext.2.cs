/*
 * Bundles the services a field is built with: logging, JSON path utilities, culture, code tables,
 * expression evaluation, and the predicate, field and behaviour factories.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;

public interface IFieldContext
{
    ILoggerFactory LoggerFactory { get; }
    IJsonPathUtils PathUtils { get; }
    ICultureService CultureService { get; }
    ICodeTableService CodeTableService { get; }
    IExpressionEvaluator ExpressionEvaluator { get; }
    IPredicateFactory PredicateFactory { get; }
    /// <summary>
    /// FieldFactory and BehaviourFactory sit on the same context, so code that holds a field
    /// context can create further fields and behaviours.
    /// </summary>
    IFieldFactory FieldFactory { get; }
    IFieldBehaviourFactory BehaviourFactory { get; }
    /// <summary>
    /// Omitting translations passes null, so CreateLabel("Name") supplies only the default text.
    /// </summary>
    IDynamicLabel CreateLabel(string defaultLabel, ICollection<Translation>? translations = null);
}
