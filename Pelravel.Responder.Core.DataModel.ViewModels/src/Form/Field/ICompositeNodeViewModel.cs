/*
 * Defines a node view model that owns a list of field view models and, separately, the content it
 * actually displays.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface ICompositeNodeViewModel : INodeViewModel
    {
        IList<IBaseFieldViewModel> Fields { get; }

        IEnumerable<IFormContentViewModel> DisplayableContent { get; }
    }
}
