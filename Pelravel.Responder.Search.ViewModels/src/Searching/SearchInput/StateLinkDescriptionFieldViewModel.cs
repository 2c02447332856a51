/*
 * A read-only form row that shows the state link description resource as both its name and label.
 * It holds no value, so committing to the model does nothing.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public class StateLinkDescriptionFieldViewModel : BaseFieldViewModel
    {
        public StateLinkDescriptionFieldViewModel(ICompositeNodeViewModel parentVm,
            IFormViewModelContext formViewModelContext) : base(parentVm, formViewModelContext)
        {
        }

        public override string Name => Properties.Resources.Search_StateLinkDesc;

        public override string Label => Properties.Resources.Search_StateLinkDesc;

        public override void CommitToModel()
        {
            
        }
    }
}
