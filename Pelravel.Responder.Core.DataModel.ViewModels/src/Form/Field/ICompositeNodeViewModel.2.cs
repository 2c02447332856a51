/*
 * A node that holds child field view models and the content meant for display.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface ICompositeNodeViewModel : INodeViewModel, IFormContentViewModel
    {
        IList<IBaseFieldViewModel> Fields { get; }
        
        IEnumerable<IFormContentViewModel> DisplayableContent { get; }
    }
}
