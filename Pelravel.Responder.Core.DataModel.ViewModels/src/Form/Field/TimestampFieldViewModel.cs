/*
 * Binds a timestamp field that holds a nullable DateTimeOffset, so date, time and offset are kept
 * together, to the generic text-bound field base. All other behaviour is inherited.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using System;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class TimestampFieldViewModel : BasePrimitiveTextBoundFieldViewModel<DateTimeOffset?, ITimestampField>
    {
        public TimestampFieldViewModel(
            ITimestampField timestampField,
            ILogger<TimestampFieldViewModel> logger,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) 
            : base(timestampField, logger, parentViewModel, formViewModelContext)
        {
        }
    }
}
