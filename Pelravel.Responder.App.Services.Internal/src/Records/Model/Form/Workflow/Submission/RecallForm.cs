/*
 * Editable form holding the recall request fields. ToDto turns the field values into workflow
 * update request properties. The form's JSON is serialized to text and read back as a
 * RecallFormDto, so only what that type maps, the comment, reaches the request. The workflow
 * control given at construction is handed on to that conversion.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission
{
    public class RecallForm : BaseEditableForm<IInternalField, Core.DataModel.Services.Form.IField>, IRecallForm
    {
        private readonly WorkflowControl _workflowControl;

        public RecallForm(ILogger<RecallForm> logger,
            Core.DataModel.Services.Base.Form.Field.Context.IFieldContext fieldContext,
            Core.Configuration.Models.Shared.IIdentifiableSpec identifier,
            IReadOnlyCollection<IInternalField> children,
            WorkflowControl workflowControl = null)
            : base(identifier,
                children,
                fieldContext.ExpressionEvaluator,
                logger,
                null)
        {
            _workflowControl = workflowControl;
            // The form-level mode is fixed to editable whatever identifier or children are passed
            // in. Each field still carries the static mode set by the factory.
            EffectiveMode = new FieldMode(FormMode.Required, null);
        }

        public WorkflowUpdateRequestProperties ToDto()
        {
            var settings = Infrastructure.Util.Json.NewtonsoftSerializerSettings.DefaultSettings();
            var jObject = ConvertToJson();
            // The round trip through JSON text, with the same settings on both sides, maps the
            // form's keys onto the DTO's JSON property names. For example, a "comment" key fills
            // Comment. Indented formatting affects only the intermediate text.
            var dto = Newtonsoft.Json.JsonConvert.DeserializeObject<RecallFormDto>(
                Newtonsoft.Json.JsonConvert.SerializeObject(jObject,
                    Newtonsoft.Json.Formatting.Indented,
                    settings),
                settings);
            return dto.ToWorkflowUpdateRequest(_workflowControl);
        }
    }
}
