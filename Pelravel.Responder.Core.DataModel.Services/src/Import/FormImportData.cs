/*
 * Incident import data tied to the form that will receive it. The base class holds the entity and
 * workflow lists, and this class adds the host document id, its form type information and whether
 * that form is local. The constructor copies its arguments straight into read-only properties
 * without checks, and the base constructor turns missing lists into empty ones.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Import;

 /// <param name="sourceDocumentId">The document/form id that will host this data.</param>
 /// <param name="sourceFormInfo">The information for the form type that will host this data.</param>
 /// <param name="isSourceFormLocal">Whether the form that will host this data is local.</param>
 /// <param name="entityData">A collection of entity data that can be bound to a form.</param>
 /// <param name="workflowData">A collection of workflow data that can be bound to a form.</param>
 public class FormImportData(
    string sourceDocumentId,
    IFormInfo sourceFormInfo,
    bool isSourceFormLocal,
    IReadOnlyList<IEntityData>? entityData = null,
    IReadOnlyList<IWorkflowData>? workflowData = null)
    : IncidentImportData(entityData, workflowData), IFormImportData
{
    public string DocumentId { get; } = sourceDocumentId;
    public IFormInfo FormInfo { get; } = sourceFormInfo;
    public bool IsLocal { get; } = isSourceFormLocal;
}
