/*
 * Marker for section view models; it adds nothing to ICompositeNodeViewModel.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface ISectionViewModel : ICompositeNodeViewModel
    {
    }
}
