/*
 * Presents a weight measurement field through BaseRangeFieldViewModel, which takes the field here
 * without a value type argument. The constructor only forwards its arguments, and all behaviour is
 * inherited.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class WeightMeasurementFieldViewModel : BaseRangeFieldViewModel
    {
        public WeightMeasurementFieldViewModel(
            IWeightMeasurementField primitiveField,
            ILogger<WeightMeasurementFieldViewModel> logger,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) 
            : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
        }
    }
}
