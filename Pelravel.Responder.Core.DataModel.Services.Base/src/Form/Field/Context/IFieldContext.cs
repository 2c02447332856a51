/*
 * Gathers the services that fields and their behaviours depend on behind one object, so a field
 * can take a single context instead of each service separately. Besides exposing those services,
 * the context builds the dynamic labels that fields display.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Converters;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Text;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context
{
    /// <summary>
    /// Fields reach the JSON path helpers, the rich text converter and the predicate factory
    /// declared elsewhere in this namespace family through this one object.
    /// </summary>
    public interface IFieldContext
    {
        ILoggerFactory LoggerFactory { get; }
        IJsonPathUtils PathUtils { get; }
        ICultureService CultureService { get; }
        ICodeTableService CodeTableService { get; }
        IExpressionEvaluator ExpressionEvaluator { get; }
        /// <summary>
        /// Turns condition specs into ICondition instances, each tied to a source node.
        /// </summary>
        IPredicateFactory PredicateFactory { get; }
        IFieldFactory FieldFactory { get; }
        /// <summary>
        /// Creates field behaviours; it is separate from FieldFactory above, which creates the
        /// fields themselves.
        /// </summary>
        IFieldBehaviourFactory BehaviourFactory { get; }
        IRichTextFieldValueConverter RichTextFieldValueConverter { get; }
        ITimeProvider TimeProvider { get; }
        IIdentitySource IdentitySource { get; }

        /// <summary>
        /// Create a dynamic label. Can be used to create localised labels.
        /// </summary>
        /// <param name="defaultLabel">Default label text, will be returned for all cultures requested.</param>
        /// <param name="translations">Any translations.</param>
        /// <returns>Instance of dynamic label object.</returns>
        IDynamicLabel CreateLabel(string defaultLabel, ICollection<Translation>? translations = null);
    }
}
