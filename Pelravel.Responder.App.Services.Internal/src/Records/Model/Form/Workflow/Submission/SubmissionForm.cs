/*
 * Holds the submit form for a workflow step and turns its contents into a workflow update request.
 * SubmissionForm serialises its field values to JSON, reads that JSON back as SubmissionFormDto,
 * and lets the DTO build the request. The optional WorkflowControl turns recipient ids into
 * assignments. SubmissionFormConfig keeps the field names, JSON paths, bindings and code tables
 * used by the form fields. The DTO's JSON property names must equal those field names, or the
 * matching values come back null.
 */
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.App.Services.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.GatewayClients.Generated;
using Pelravel.Responder.Infrastructure.Logging;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission;

public class SubmissionForm : BaseEditableForm<IInternalField, IField>, ISubmissionForm
{
    /// <summary>
    /// When null, the request is built with no assignments.
    /// </summary>
    private readonly WorkflowControl? _workflowControl;
    
    public SubmissionForm(ILogger<SubmissionForm> logger, IFieldContext fieldContext, IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children, WorkflowControl? workflowControl = null) 
        : base(identifier, children, fieldContext.ExpressionEvaluator, logger, null)
    {
        _workflowControl = workflowControl;
        
        EffectiveMode = new FieldMode(FormMode.Required);
    }

    public WorkflowUpdateRequestProperties ToDto()
    {
        // The JSON round trip maps the form's shape onto the DTO by property name; the same
        // serializer settings are used in both directions so names and conversions agree.
        var jsonString = JsonConvert.SerializeObject(ConvertToJson(), Formatting.Indented, NewtonsoftSerializerSettings.DefaultSettings());
        // Every DTO property uses Required.Default, so a missing key leaves its property null
        // instead of failing.
        var dto = JsonConvert.DeserializeObject<SubmissionFormDto>(jsonString,
            NewtonsoftSerializerSettings.DefaultSettings())!;
        // The control passed here is the optional one from the constructor.
        return dto.ToWorkflowUpdateRequest(_workflowControl);
    }
}

/// <summary>
/// Mirrors the form's JSON; for example its stepId key equals WorkflowName and its recipients key
/// is RecipientsFieldName.
/// </summary>
public class SubmissionFormDto
{
    [JsonProperty("comment", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Comment { get; set; }
    
    [JsonProperty("currentStepId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? CurrentStepId { get; set; }
    
    [JsonProperty("controlId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ControlId { get; set; }

    [JsonProperty("stepId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? StepId { get; set; }
    
    /// <summary>
    /// Recipient ids arrive as a set, so duplicate ids collapse before they reach GetAssignments.
    /// </summary>
    [JsonProperty(SubmissionFormConfig.RecipientsFieldName, Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public HashSet<string>? AssignmentIds { get; set; }

    public WorkflowUpdateRequestProperties ToWorkflowUpdateRequest(WorkflowControl? control)
    {
        // Assignments are null when there is no control or GetAssignments returns null; otherwise
        // the result is copied into a list.
        return new WorkflowUpdateRequestProperties
        {
            Comment = Comment,
            CurrentStepId = CurrentStepId,
            ControlId = ControlId,
            StepId = StepId, 
            Assignments = control?.GetAssignments(StepId, AssignmentIds)?.ToList()
        };
    }
}

public static class SubmissionFormConfig
{
    public const string PersonnelIdPropertyName = "uuid";
    public const string CommentFieldName = "comment";
    public const string CurrentStepIdName = "currentStepId";
    public const string ControlIdName = "controlId";
    /// <summary>
    /// The step field is named stepId, which is also the JSON key read into StepId and the name
    /// RecipientFilter looks for among the form's children.
    /// </summary>
    public const string WorkflowName = "stepId";
    public const string RecipientsFieldName = "assignmentIds";
    /// <summary>
    /// Code table columns: id supplies a workflow code's stored value and description its displayed
    /// text.
    /// </summary>
    public const string CodeTableId = "id";
    public const string CodeTableDisplay = "description";
    
    /// <summary>
    /// Both names append the localized submit label, so they change with the resource language.
    /// </summary>
    public static string OnlineName => $"Online{IdentityLabel}";
    public static string OfflineName => $"Offline{IdentityLabel}";
    
    public static string IdentityLabel => Resources.Records_Submit;

    public static string CommentLabel => Resources.Records_Comment;
    
    public static string WorkflowLabel => Resources.Records_WorkflowPath;
    
    public static string RecipientsLabel => Resources.Records_Recipients;

    public static SimplePrimitiveBinding CurrentStepIdBinding => new()
    {
        FieldPath = ToFieldPath(CurrentStepIdName),
    };
    
    public static SimplePrimitiveBinding ControlIdBinding => new()
    {
        FieldPath = ToFieldPath(ControlIdName),
    };
    
    public static SimplePrimitiveBinding CommentBinding => new()
    {
        FieldPath = ToFieldPath(CommentFieldName),
	};

    public static ChoicePrimitiveBinding WorkflowBinding => new()
    {
        CodeBinding = CodeTableId,
        FieldPath = ToFieldPath(WorkflowName),
    };

    /// <summary>
    /// Recipients bind through the @-prefixed personnel property uuid, unlike the workflow field,
    /// which binds through the id column.
    /// </summary>
    public static ChoicePrimitiveBinding RecipientsBinding => new()
    {
        CodeBinding = $"@{PersonnelIdPropertyName}",
        FieldPath = ToFieldPath(RecipientsFieldName),
    };

    public static StaticCodeBinding<ChoiceFieldTypeCodeBinding> DefaultCodeBinding => new(new ChoiceFieldTypeCodeBinding
    {
        PrimaryDisplay = CodeTableDisplay,
    });

    /// <summary>
    /// Turns a field name into a root JSON path, for example comment becomes $.comment.
    /// </summary>
    private static string ToFieldPath(string fieldName) => $"$.{fieldName}";

    /// <summary>
    /// One code per step, in the order of the control's steps.
    /// </summary>
    public static CodeTable WorkflowCodeTable(WorkflowControl workflowControl) => new()
    {
        Name = WorkflowName,
        Codes = workflowControl.Steps.Select(CreateWorkflowCode).ToList(),
    };
    
    /// <summary>
    /// The id and external id are the step id, and code, description and display all show the
    /// title, so picking a title stores the step id.
    /// </summary>
    private static Code CreateWorkflowCode(NextWorkflowStep step) => new Code
    {
        Id = step.StepId,
        ExternalId = step.StepId, 
        Code1 = step.StepTitle,
        Description = step.StepTitle,
        DisplayValue = step.StepTitle,
    }.AddDefaultCodeValues();

    public static RecipientCodeTable RecipientsCodeTable(ILogger logger, IFieldContext fieldContext, WorkflowControl workflowControl) => new(logger, fieldContext, workflowControl);

    /// <summary>
    /// Gives the code an open validity window from DateTime.MinValue to DateTime.MaxValue in
    /// invariant culture. It then appends an isActive attribute set to true. Existing attributes
    /// are kept, and a second call adds another isActive entry.
    /// </summary>
    public static Code AddDefaultCodeValues(this Code code)
    {
        code.StartDate = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
        code.EndDate = DateTime.MaxValue.ToString(CultureInfo.InvariantCulture);
        code.Attributes ??= new List<CodeAttribute>();
        code.Attributes.Add(new CodeAttribute { Name = "isActive", Value = "true" });
        return code;
    }

    /// <summary>
    /// Null and any unlisted value give Readonly, the same as Never; only RequiredWhenRouting makes
    /// the comment required.
    /// </summary>
    public static FormMode ToFormMode(this WorkflowControlCanAddComment? canAddComment) => canAddComment switch
    {
        WorkflowControlCanAddComment.True=> FormMode.Optional,
        WorkflowControlCanAddComment.RequiredWhenRouting => FormMode.Required,
        WorkflowControlCanAddComment.Never => FormMode.ReadOnly,
        _ => FormMode.ReadOnly,
    };
}
