using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface ISectionViewModelFactory
    {
        ISectionViewModel CreateViewModel(ISection section, IFormViewModelContext formViewModelContext,
            ICompositeNodeViewModel editableFormViewModel);
    }
}
