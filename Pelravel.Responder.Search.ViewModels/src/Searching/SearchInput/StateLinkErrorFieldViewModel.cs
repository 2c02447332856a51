/*
 * A form row that shows the state link authentication error message. Show and Hide toggle it
 * through IsVisible. It starts hidden because the constructor calls Hide, and it has no value to
 * commit to the model.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Resources = Pelravel.Responder.Search.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public class StateLinkErrorFieldViewModel : BaseFieldViewModel
    {
        public StateLinkErrorFieldViewModel(ICompositeNodeViewModel parentVm,
            IFormViewModelContext formViewModelContext) : base(parentVm, formViewModelContext)
        {
            Hide();
        }

        public override string Name => Properties.Resources.Search_StateLinkAuthError;

        public override string Label => Properties.Resources.Search_StateLinkAuthError;

        public void Show()
        {
            IsVisible = true;
        }

        public void Hide()
        {
            IsVisible = false;
        }

        public override void CommitToModel()
        {

        }
    }
}
