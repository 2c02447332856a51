/*
 * Names the workflows a form can follow, and turns a chosen workflow into form settings by
 * wrapping it in a FormInfo.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;

public enum WorkflowType
{
    ReadOnly,
    Default,
    CreateIssueComplete,
    CreateComplete,
    CreateShareStarter,
    ReadOnlyIncidentRecord,
    CallForService,
    OldLawIncident,
    CcRmsLawIncident,
    CaseReport,
    NonRecords,
}

public static class WorkflowTypeExtensions
{
    /// <summary>
    /// Builds a new FormInfo on every call, so no instance is cached or shared between callers.
    /// </summary>
    public static IFormInfo ToFormInfo(this WorkflowType workflowType)
    {
        return new FormInfo(workflowType);
    }
}
