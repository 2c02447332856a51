/*
 * Binds an integer form field through the shared text-bound base with a value typed as nullable
 * double, and exposes the field's configured unit, which may be null.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class IntegerFieldViewModel : BasePrimitiveTextBoundFieldViewModel<double?, IIntegerField>
    {
        public IntegerFieldViewModel(IIntegerField intField, ILogger<IntegerFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(intField, logger, parentViewModel, formViewModelContext)
        {
        }

        public Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl.IntegerFieldTypeUnit? Unit => Field.Unit;
    }
}
