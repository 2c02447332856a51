/*
 * Data object that the recall form's JSON is read into. Its single comment property is copied into
 * a new workflow update request properties object.
 */
using Pelravel.Responder.App.Services.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Newtonsoft.Json;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission
{
    public class RecallFormDto
    {
        /// <summary>
        /// Bound to the "comment" key, which matches RecallFormConfig.RecallCommentFieldName. When
        /// the key is absent or null, Comment stays null.
        /// </summary>
        [JsonProperty("comment", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Comment { get; set; }

        /// <summary>
        /// Each call builds a new properties object, so changing the result does not affect this
        /// DTO.
        /// </summary>
        public WorkflowUpdateRequestProperties ToWorkflowUpdateRequest(WorkflowControl control)
        {
            return new WorkflowUpdateRequestProperties()
            {
                Comment = Comment
            };
        }
    }
}
