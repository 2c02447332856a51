/*
 * A weight measurement field view model built on BaseRangeFieldViewModel. It adds nothing of its
 * own beyond handing the field to the base constructor.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class WeightMeasurementFieldViewModel : BaseRangeFieldViewModel
    {
        public WeightMeasurementFieldViewModel(IWeightMeasurementField primitiveField,
            ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(primitiveField, parentViewModel, formViewModelContext)
        {
        }
    }
}
