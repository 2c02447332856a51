/*
 * Gives a field view model typed access to its field model. Because TField is covariant, the
 * interface can be used with a more general field type.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface IBaseFieldViewModel<out TField> : IBaseFieldViewModel
        where TField : IField
    {
        TField Field { get; }
    }
}
