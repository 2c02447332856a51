/*
 * A text-bound view model for a nullable YearMonth field; it adds nothing beyond passing its
 * arguments to the base constructor.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class YearMonthFieldViewModel : BasePrimitiveTextBoundFieldViewModel<YearMonth?, IYearMonthField>
    {
        public YearMonthFieldViewModel(IYearMonthField primitiveField, ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) : base(primitiveField, parentViewModel, formViewModelContext)
        {
        }
    }
}
