/*
 * Error information that also exposes its owning field view model.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors
{
    public interface IBaseFieldDataError : IBaseNodeDataError
    {
        IBaseFieldViewModel ParentViewModel { get; }
    }
}
