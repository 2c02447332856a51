/*
 * A manual-entry tab with index 3 that adds no behaviour to the base.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	public class AddressFieldManualViewModel : AddressFieldInputViewModelBase
	{
		public AddressFieldManualViewModel() : base(Resources.DataModel_Manually, "IconEdit", 3)
		{
		}
	}
}
