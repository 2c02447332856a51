/*
 * A text-bound view model for a nullable TimeOnly field; it adds nothing beyond passing its
 * arguments to the base constructor.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class TimeFieldViewModel : BasePrimitiveTextBoundFieldViewModel<TimeOnly?, ITimeField>
    {
        public TimeFieldViewModel(ITimeField timeField, ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) : base(timeField, parentViewModel, formViewModelContext)
        {
        }
    }
}
