/*
 * Import data that also names the form it came from (FormImportData): the form copy service hands
 * it to IForm.ImportData as both the workflow data and the form source.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Import;

public interface IFormImportData : IIncidentImportData, IFormSourceData
{
}
