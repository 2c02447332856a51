/*
 * Binds a year-month field that holds a nullable YearMonth to the generic text-bound field base.
 * It adds nothing beyond fixing those type arguments and forwarding the constructor arguments to
 * the base.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class YearMonthFieldViewModel : BasePrimitiveTextBoundFieldViewModel<YearMonth?, IYearMonthField>
    {
        public YearMonthFieldViewModel(
            IYearMonthField primitiveField, 
            ILogger<YearMonthFieldViewModel> logger, 
            ICompositeNodeViewModel parentViewModel, 
            IFormViewModelContext formViewModelContext) 
            : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
        }
    }
}
