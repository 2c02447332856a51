/*
 * A premise hazard attachment can be fetched from the evidence store only when it names both its
 * own id and the drive item that holds it.
 */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

public partial class V2PremiseHazardAttachment
{
    public bool HasValidDriveProperties => !string.IsNullOrEmpty(Id) && !string.IsNullOrEmpty(DriveId);
}
