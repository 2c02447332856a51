/*
 * Lets a form decorator report whether a separator should be shown after its field.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Decorators
{
    public interface IHasFieldSeparator
    {
        bool IsSeparatorVisible { get; }
    }
}
