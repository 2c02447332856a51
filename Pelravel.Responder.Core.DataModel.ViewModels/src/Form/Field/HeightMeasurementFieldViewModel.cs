/*
 * Shows a height measurement field through the shared range-field behaviour, passing the field,
 * logger, parent and form context to the base and changing only the watermark text.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class HeightMeasurementFieldViewModel : BaseRangeFieldViewModel
    {
        public HeightMeasurementFieldViewModel(IHeightMeasurementField primitiveField, ILogger<HeightMeasurementFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
        }
        public override string Watermark => Resources.DataModel_HeightWatermark;
    }
}
