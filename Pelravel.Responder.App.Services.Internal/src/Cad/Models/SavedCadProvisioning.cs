/*
 * Wraps a CAD provisioning DTO as saved configuration, tagged with a format string and an
 * up-to-date flag held by the base class. GetProvisioning passes the same format constant back to
 * the base's GetConfig when reading it.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

/// <summary>
/// Saved configuration for CAD provisioning.
/// </summary>
public class SavedCadProvisioning : BaseSavedConfig<CADProvisioningV2>
{
    private const string ProvisioningFormat = "2.0.0";

    public SavedCadProvisioning()
    {
        // Default constructor for deserialization
    }

    public SavedCadProvisioning(CADProvisioningV2 configDto, string format = ProvisioningFormat, bool isUpToDate = true)
        : base(configDto, format, isUpToDate)
    {
    }

    public CADProvisioningV2 GetProvisioning()
    {
        return GetConfig(ProvisioningFormat);
    }
}
