/*
 * Editable form that lists its child fields and converts to and from a DTO of type T.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Cad.Services.Models.Forms;

public interface ICadForm<T> : IEditableForm
{
    IReadOnlyCollection<IField> Children { get; }
    T ToDto();
    void LoadFromDto(T dto);
}
