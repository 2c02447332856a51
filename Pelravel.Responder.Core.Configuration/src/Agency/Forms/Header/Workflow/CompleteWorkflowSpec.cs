/*
 * Workflow for forms that can be completed. It can carry PDF attachments, what to issue, and how
 * to submit. All three are nullable and are left out of output when null.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;

/// <summary>
/// NullValueHandling.Ignore skips nulls when reading as well, so a JSON null leaves each property
/// at its default of null.
/// </summary>
public class CompleteWorkflowSpec : BaseWorkflowSpec
{
    /// <summary>
    /// Optional pdf attachments to generate from the print templates.
    /// </summary>
    [JsonProperty("attachments", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<PdfFromHtmlFormAttachment>? Attachments { get; set; }

    /// <summary>
    /// What to do when the form is submitted.
    /// </summary>
    [JsonProperty("issue", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
    public IIssueSpec? Issue { get; set; }

    /// <summary>
    /// How to submit the form.
    /// </summary>
    [JsonProperty("submit", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ISubmitSpec? Submit { get; set; }

    /// <summary>
    /// Fixes Type to Complete through a parameterless constructor that Newtonsoft can call.
    /// </summary>
    public CompleteWorkflowSpec() : base(WorkflowType.Complete) { }
}
