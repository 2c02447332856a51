/*
 * Error state of a single field, pointing back to its field view model.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;

public interface IBaseFieldDataError : IBaseNodeDataError
{
    IBaseFieldViewModel ParentViewModel { get; }
}
