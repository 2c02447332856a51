/*
 * Age field view model that adds nothing of its own; all behaviour comes from
 * BaseRangeFieldViewModel, given an IAgeField.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class AgeFieldViewModel : BaseRangeFieldViewModel
{
    public AgeFieldViewModel(IAgeField primitiveField, ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext) : base(primitiveField, parentViewModel, formViewModelContext)
    {
    }
}
