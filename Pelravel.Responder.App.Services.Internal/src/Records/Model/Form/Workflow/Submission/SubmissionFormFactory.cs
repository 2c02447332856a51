/*
 * Builds the submission form for a record's workflow in one of two shapes. The offline shape holds
 * only a comment box whose mode the caller picks. The online shape adds hidden fields carrying the
 * current step id and the control id, and a comment whose mode follows the workflow control. When
 * the control lists any steps, it also adds a required next-step choice and an optional
 * multiselect of recipients. Field configs come from iterators, are turned into fields by the
 * field context's factory, and are then wrapped with a named identity into a SubmissionForm.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission;

public class SubmissionFormFactory : ISubmissionFormFactory
{
    private readonly ILogger<SubmissionFormFactory> _logger;
    private readonly IFieldContext _fieldContext;

    public SubmissionFormFactory(ILogger<SubmissionFormFactory> logger, IFieldContext fieldContext)
    {
        _logger = logger;
        _fieldContext = fieldContext;
    }

    public ISubmissionForm CreateOfflineForm(bool requiresComment)
    {
        // The config sequence is lazy, so each config, including the comment's mode choice, is
        // built only as CreateFields enumerates it.
        var fields = _fieldContext.FieldFactory.CreateFields(CreateOfflineFieldConfigs(requiresComment));
        return CreateForm(SubmissionFormConfig.OfflineName, fields);
    }

    public ISubmissionForm CreateOnlineForm(string currentStepId, WorkflowControl workflowControl)
    {
        var fields = _fieldContext.FieldFactory.CreateFields(CreateOnlineFieldConfigs(currentStepId, workflowControl));
        // Unlike the offline path, which leaves it null, the online form receives the same
        // workflow control that built its step and recipient fields.
        return CreateForm(SubmissionFormConfig.OnlineName, fields, workflowControl);
    }

    private ISubmissionForm CreateForm(string name, IReadOnlyCollection<IInternalField> fields,
        WorkflowControl? workflowControl = null)
    {
        var logger = _fieldContext.LoggerFactory.CreateLogger<SubmissionForm>();

        var identity = new IdentifiableSpec
        {
            Name = name,
            Label = SubmissionFormConfig.IdentityLabel
        };
        
        return new SubmissionForm(logger, _fieldContext, identity, fields, workflowControl);
    }

    private IEnumerable<IFieldConfig> CreateOfflineFieldConfigs(bool requiresComment)
    {
        yield return CreateCommentField(requiresComment ? FormMode.Required : FormMode.Optional);
    }

    private IEnumerable<IFieldConfig> CreateOnlineFieldConfigs(string currentStepId, WorkflowControl workflowControl)
    {
        // The hidden fields come first and bind the step being submitted from and the control id
        // into the form data beside the user's entries.
        yield return CreateHiddenIdFieldConfig("currentStepId", currentStepId, SubmissionFormConfig.CurrentStepIdBinding);
        yield return CreateHiddenIdFieldConfig("controlId", workflowControl.ControlId, SubmissionFormConfig.ControlIdBinding);

        // CanAddComment is mapped to a form mode, so whether the online comment is required comes
        // from the server's control rather than from a caller flag.
        yield return CreateCommentField(SubmissionFormConfig.ToFormMode(workflowControl.CanAddComment));

        // With a null or empty Steps list there is nothing to choose, so both the step choice and
        // the recipient list are left out; recipients are never offered without a step choice.
        if (workflowControl.Steps is { Count: > 0 })
        {
            yield return CreateWorkflowField(workflowControl);
            yield return CreateRecipientField(workflowControl);
        }
    }

    /// <summary>
    /// Builds a field the user never sees, named and labelled by the same string, whose value is
    /// the fixed id handed to IdValueBehaviour; it is protected so derived factories can add
    /// further hidden ids.
    /// </summary>
    [SuppressMessage("Maintainability", "CA1508:Avoid dead conditional code")]
    protected TextFieldConfig CreateHiddenIdFieldConfig(string name, string value, ISimplePrimitiveBinding dataBinding) => new()
    {
        Name = name,
        StaticLabel = name,
        DataBinding = dataBinding,
        StaticMode = FormMode.Hidden,
        CalculatedValueBehaviour = new IdValueBehaviour(value)
    };

    /// <summary>
    /// A multiline text area bound to the comment slot; only its mode differs between the offline
    /// and online forms.
    /// </summary>
    private TextFieldConfig CreateCommentField(FormMode formMode) => new()
    {
        Name = "comment",
        StaticLabel = SubmissionFormConfig.CommentLabel,
        DataBinding = SubmissionFormConfig.CommentBinding,
        StaticMode = formMode,
        FieldType = new TextFieldTypeSpec
        {
            Variant = TextFieldTypeVariant.Multiline
        }
    };

    private ChoiceFieldConfig CreateWorkflowField(WorkflowControl workflowControl)
    {
        var workflowCodeTable = SubmissionFormConfig.WorkflowCodeTable(workflowControl);

        return new ChoiceFieldConfig
        {
            Name = "stepId",
            StaticLabel = SubmissionFormConfig.WorkflowLabel,
            DataBinding = SubmissionFormConfig.WorkflowBinding,
            StaticMode = FormMode.Required,
            CodeTableOverride = workflowCodeTable,
            DynamicCodeBinding = SubmissionFormConfig.DefaultCodeBinding,
            FieldType = new SimpleChoiceFieldTypeSpec()
        };
    }

    private DependentMultiselectChoiceFieldConfig CreateRecipientField(WorkflowControl workflowControl)
    {
        var recipientCodeTable = SubmissionFormConfig.RecipientsCodeTable(_logger, _fieldContext, workflowControl);
        // One filter instance serves as both the dependent filter and the mode behaviour's input,
        // so the listed recipients and the field's mode come from the same control and code table.
        var recipientFilter = new RecipientFilter(workflowControl, recipientCodeTable);
        var modeBehaviour = new RecipientModeBehaviour(recipientFilter);

        return new DependentMultiselectChoiceFieldConfig
        {
            Name = "assignmentIds",
            StaticLabel = SubmissionFormConfig.RecipientsLabel,
            DataBinding = SubmissionFormConfig.RecipientsBinding,
            StaticMode = FormMode.Optional,
            CodeTableOverride = recipientCodeTable,
            DependentFilter = recipientFilter,
            ModeBehaviour = modeBehaviour,
            DynamicCodeBinding = SubmissionFormConfig.DefaultCodeBinding,
            FieldType = new DependentMultiselectChoiceFieldTypeSpec()
        };
    }
}
