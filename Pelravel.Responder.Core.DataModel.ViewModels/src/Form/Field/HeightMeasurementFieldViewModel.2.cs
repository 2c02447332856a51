/*
 * Range field view model for height values that reuses BaseRangeFieldViewModel unchanged and only
 * supplies a height-specific watermark text from the resources.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	public class HeightMeasurementFieldViewModel : BaseRangeFieldViewModel
	{
	    public HeightMeasurementFieldViewModel(
	        IHeightMeasurementField primitiveField,
	        ICompositeNodeViewModel parentViewModel,
	        IFormViewModelContext formViewModelContext
	    ) : base(
	        primitiveField,
	        parentViewModel,
	        formViewModelContext
	    )
	    {}

	    public override string Watermark => Resources.DataModel_HeightWatermark;
	}
}
