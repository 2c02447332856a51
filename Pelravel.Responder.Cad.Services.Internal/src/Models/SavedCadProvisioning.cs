/*
 * Saved form of CAD provisioning. The constructor tags the data with format "2.0.0" unless told
 * otherwise, and GetProvisioning asks GetConfig for the config under that same format.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models
{
	public class SavedCadProvisioning : BaseSavedConfig<CADProvisioningV2>
	{
		private const string ProvisioningFormat = "2.0.0";

		public SavedCadProvisioning()
		{
		}

		public SavedCadProvisioning(CADProvisioningV2 configDto, string format = ProvisioningFormat, bool isUpToDate = true) : base(configDto, format, isUpToDate)
		{
		}

		public CADProvisioningV2 GetProvisioning()
		{
			return GetConfig(ProvisioningFormat);
		}
	}
}
