/*
 * Primitive field view model exposing display text for edit and read-only modes.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface IPrimitiveBaseFieldViewModel : IBaseFieldViewModel
    {
        string DisplayValue { get; }

        string ReadOnlyDisplayValue { get; }
      
        bool HasFocus { get; }
    }
}
