/*
 * Binds a time field that holds a nullable TimeOnly to the generic text-bound field base. It adds
 * nothing beyond fixing those type arguments and forwarding the constructor arguments.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using System;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class TimeFieldViewModel : BasePrimitiveTextBoundFieldViewModel<TimeOnly?, ITimeField>
    {
        public TimeFieldViewModel(
            ITimeField timeField,
            ILogger<TimeFieldViewModel> logger,
            ICompositeNodeViewModel parentViewModel, 
            IFormViewModelContext formViewModelContext) : 
            base(timeField, logger, parentViewModel, formViewModelContext)
        {
        }
    }
}
