/*
 * Entity and workflow data to be bound to an incident's forms (IncidentImportData); the form copy
 * and incident copy services read its EntityData and hand it to IForm.ImportData as the workflow data.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Import;

public interface IIncidentImportData : IEntityDataCollection, IWorkflowDataCollection
{
}
