/*
 * Editable form for state link authentication. Its effective mode is fixed to owner when it is
 * built, and it can be converted into the login request sent to the gateway.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Search.Services.Models;
using Newtonsoft.Json;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public class StateLinkAuthenticationForm : BaseEditableForm<IInternalField, IField>, IStateLinkAuthenticationForm
{
    
    public StateLinkAuthenticationForm(IIdentifiableSpec identifier, IReadOnlyCollection<IInternalField> children,
        IExpressionEvaluator expressionEvaluator, ILogger<StateLinkAuthenticationForm> logger, 
        IFormBehaviours behaviours = null) 
        : base(identifier, children, expressionEvaluator, logger, behaviours)
    {
        // The mode is set once at construction instead of being derived from configuration.
        EffectiveMode = new FieldMode(FormMode.Owner);
    }

    public override FormCategory FormCategory => FormCategory.StateLinkAuthentication;
    
    /// <summary>
    /// The form's JSON is serialized to a string and deserialized into StateQueryLoginRequest with
    /// the same settings. Field names must therefore match the request's JSON property names under
    /// those settings. Indented formatting affects only the intermediate string.
    /// </summary>
    public StateQueryLoginRequest ToDto()
    {
        var jsonSettings = Json.NewtonsoftSerializerSettings.DefaultSettings();
        return JsonConvert.DeserializeObject<StateQueryLoginRequest>(JsonConvert.SerializeObject(ConvertToJson(), Formatting.Indented, jsonSettings), jsonSettings);
    }
}
