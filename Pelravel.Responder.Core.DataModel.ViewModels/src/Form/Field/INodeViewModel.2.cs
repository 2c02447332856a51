/*
 * Named form node that knows its composite parent and its error information.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface INodeViewModel : IFormContentViewModel
    {
        string Name { get; }
        
        ICompositeNodeViewModel Parent { get; }
        
        public IBaseDataError ErrorInfo { get; }
    }
}
