/*
 * An editable form that converts to, and loads from, a data object of type T.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.App.Services.Cad.Models.Forms
{
    public interface ICadForm<T> : IEditableForm
    {
        T ToDto();
        void LoadFromDto(T dto);
    }
}
