/*
 * Contract for copying entity data into the form with the given id.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public interface IEntityFormCopyService
    {
        void SetEntityData(string formId, IFormCopyEntityData data);
        void SetEntityData(string formId, IEntityData data);
    }
}
