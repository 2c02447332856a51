/*
 * Editable login form for a state-database query that turns its current field values into a
 * StateQueryLoginRequest. The constructor fixes the form in updateable mode. ToDto serialises the
 * form's JSON and reads it back as the request type. A field's value carries over only when its
 * JSON key matches a request property.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Util.Json;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Pelravel.Responder.App.Services.Internal.Search.Models
{
    /// <inheritdoc />
    public class StateLinkAuthenticationForm : BaseEditableForm<IInternalField, IField>, IStateLinkAuthenticationForm
    {
        /// <inheritdoc />
        public StateLinkAuthenticationForm(
            IIdentifiableSpec identifier,
            IReadOnlyCollection<IInternalField> children,
            IExpressionEvaluator expressionEvaluator,
            ILogger<StateLinkAuthenticationForm> logger,
            IFormBehaviours? behaviours = null)
            : base(
                identifier,
                children,
                expressionEvaluator,
                logger,
                behaviours)
        {
            // Set after the base constructor runs, so it replaces whatever mode the base assigned
            // and the form starts editable.
            EffectiveMode = new FieldMode(FormMode.Optional);
        }

        /// <inheritdoc />
        public StateQueryLoginRequest? ToDto()
        {
            var jsonObject = ConvertToJson();
            var settings = NewtonsoftSerializerSettings.DefaultSettings();
            // The same settings are used for both directions of the round trip; indentation does
            // not change the deserialised result.
            var jsonString = JsonConvert.SerializeObject(jsonObject, Newtonsoft.Json.Formatting.Indented, settings);
            // Each call builds a new request from the form's values at that moment.
            return JsonConvert.DeserializeObject<StateQueryLoginRequest>(jsonString, settings);
        }
    }
}
