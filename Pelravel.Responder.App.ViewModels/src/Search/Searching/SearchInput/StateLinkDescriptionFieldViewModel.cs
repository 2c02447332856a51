/*
 * A display-only field that shows the state link description text as both its name and its label.
 * It holds no value, so committing writes nothing back to the model.
 */
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    public class StateLinkDescriptionFieldViewModel : BaseFieldViewModel
    {
        public StateLinkDescriptionFieldViewModel(
            ICompositeNodeViewModel parentVm,
            IFormViewModelContext formViewModelContext)
            : base(formViewModelContext.LoggerFactory.CreateLogger<StateLinkDescriptionFieldViewModel>(),
                parentVm, formViewModelContext)
        {
        }

        public override string Name => Resources.Search_StateLinkDesc;
        public override string Label => Resources.Search_StateLinkDesc;
        public override void CommitToModel()
        {
            // nothing to commit
        }
    }
}
