/*
 * Wraps a streaming-gateway premise hazard DTO in a read-only model. Scalar fields are copied
 * once, at construction, and the nested address, type, contact and attachment DTOs are turned into
 * their own model classes. The proximity is passed in by the caller and does not come from the
 * DTO.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Hazards;

using Core.GatewayClients.Generated.Streaming;
using Cad.Services.Models.Hazards;

public class CadPremiseHazard : ICadPremiseHazard
{
    public CadPremiseHazard(
        V2PremiseHazard dto,
        CadPremiseHazardProximity proximity)
    {
        Proximity = proximity;
        Address = dto.Address is null ? null : new CadPremiseHazardAddress(dto.Address);
        RecordTitle = dto.RecordTitle;
        OwnerName = dto.OwnerName;
        OwnerAddress = dto.OwnerAddress;
        Comments = dto.Comments;
        Priority = dto.PriorityType.ToCadPremiseHazardPriority();
        // A null contact or attachment list becomes an empty list, so Contacts and Attachments are
        // never null; the OfType step only upcasts each wrapper to its interface.
        Contacts = dto.Contacts?.Select(x => new CadContact(x)).OfType<ICadContact>().ToList() ?? [];
        Attachments = dto.Attachments?.Select(x => new CadPremiseHazardAttachment(x))
                .OfType<ICadPremiseHazardAttachment>().ToList()
            ?? [];
        Type = dto.Type is null ? null : new CadPremiseHazardType(dto.Type);
        Distance = dto.Distance;
    }

    public CadPremiseHazardProximity Proximity { get; }

    public ICadPremiseHazardAddress? Address { get; }

    public string? RecordTitle { get; }

    public string? OwnerName { get; }

    public string? OwnerAddress { get; }

    public string? Comments { get; }

    public CadPremiseHazardPriority Priority { get; }

    public ICollection<ICadContact> Contacts { get; }

    public ICollection<ICadPremiseHazardAttachment> Attachments { get; }

    public ICadPremiseHazardType? Type { get; }

    public double? Distance { get; }
}
