/*
 * Creates recall forms from a workflow control. The field factory turns a single text-area comment
 * field config into fields, and the field's mode follows the control's CanAddComment. The fields
 * are then wrapped in a RecallForm named and labelled with the localized recall name. That form
 * keeps the control for its later conversion to a request.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission
{
    public class RecallFormFactory : IRecallFormFactory
    {
        private readonly IFieldContext _fieldContext;

        public RecallFormFactory(IFieldContext fieldContext)
        {
            _fieldContext = fieldContext;
        }

        public IRecallForm CreateForm(WorkflowControl workflowControl)
        {
            // The configs are yielded lazily, so they are built only when the field factory
            // enumerates them.
            var fields = _fieldContext
                .FieldFactory
                .CreateFields(CreateFieldConfigs(workflowControl));
            // Calls the private overload, whose RecallForm result is returned as IRecallForm.
            return CreateForm(fields, workflowControl);
        }

        private static IEnumerable<IFieldConfig> CreateFieldConfigs(WorkflowControl workflowControl)
        {
            // When CanAddComment has no value, the comment field is editable. Otherwise
            // SubmissionFormConfig maps the value to a mode.
            if (workflowControl.CanAddComment is null)
            {
                yield return CreateCommentField(FormMode.Optional);
            }
            else
            {
                yield return CreateCommentField(SubmissionFormConfig.ToFormMode(workflowControl.CanAddComment));
            }
        }

        /// <summary>
        /// The name "comment" and the binding path "$.comment" line up with the DTO's JSON key.
        /// This is how text typed into the field reaches the request in RecallForm.ToDto.
        /// </summary>
        private static TextFieldConfig CreateCommentField(FormMode formMode)
        {
            var config = new TextFieldConfig();
            config.Name = RecallFormConfig.RecallCommentFieldName;
            config.StaticLabel = RecallFormConfig.RecallCommentLabel;
            config.DataBinding = RecallFormConfig.RecallCommentBinding;
            config.StaticMode = formMode;
            config.FieldType = new TextFieldTypeSpec
            {
                Variant = Core.Configuration.Models.Shared.FieldTypes.Impl.TextFieldTypeVariant.Multiline
            };

            return config;
        }

        /// <summary>
        /// A logger is created for each form from the context's logger factory. Name and Label both
        /// use the same localized string.
        /// </summary>
        private RecallForm CreateForm(IReadOnlyCollection<IInternalField> fields,
            WorkflowControl workflowControl = null)
        {
            var logger = _fieldContext.LoggerFactory.CreateLogger<RecallForm>();
            var identifier = new IdentifiableSpec
            {
                Name = RecallFormConfig.Name,
                Label = RecallFormConfig.Name
            };
            return new RecallForm(logger, _fieldContext, identifier, fields, workflowControl);
        }
    }
}
