/*
 * A text-bound view model for a nullable DateTimeOffset field, which holds date, time and offset.
 * It adds nothing beyond passing its arguments to the base constructor.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class TimestampFieldViewModel : BasePrimitiveTextBoundFieldViewModel<DateTimeOffset?, ITimestampField>
    {
        public TimestampFieldViewModel(ITimestampField timestampField, ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) : base(timestampField, parentViewModel, formViewModelContext)
        {
        }
    }
}
