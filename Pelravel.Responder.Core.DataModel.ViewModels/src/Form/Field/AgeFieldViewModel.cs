/*
 * Exposes an age field through the shared range field base view model and adds no behavior of its
 * own.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class AgeFieldViewModel : BaseRangeFieldViewModel
	{
		public AgeFieldViewModel(IAgeField primitiveField, ILogger<AgeFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
			: base(primitiveField, logger, parentViewModel, formViewModelContext)
		{
		}
	}
}
