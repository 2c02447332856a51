/*
 * Builds a read-only hazard view from a streamed record and a caller-supplied proximity,
 * converting the nested address, type, contacts and attachments into model objects. Each
 * attachment is tied to an evidence item obtained from the context's evidence service and holds a
 * reference back to this hazard.
 */
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Hazards;

public class CadPremiseHazard : ICadPremiseHazard
{
    public CadPremiseHazard(V2PremiseHazard dto, CadPremiseHazardProximity proximity, ICadContextInternal context)
    {
        Proximity = proximity;

        // A missing address stays null rather than becoming an empty address object.
        Address = dto.Address != null
            ? new CadPremiseHazardAddress(dto.Address)
            : null;

        RecordTitle = dto.RecordTitle;
        OwnerName = dto.OwnerName;
        OwnerAddress = dto.OwnerAddress;
        Comments = dto.Comments;

        Priority = dto.PriorityType.ToCadPremiseHazardPriority();

        // A null contact list becomes an empty list, so consumers can iterate without a null
        // check.
        Contacts = dto.Contacts != null
            ? dto.Contacts.Select(x => new CadContact(x)).OfType<ICadContact>().ToList()
            : [];

        // Attachments without valid drive properties are dropped, so this list can be shorter than
        // the record's list.
        Attachments = dto.Attachments != null
            ? dto.Attachments.Where(x => x.HasValidDriveProperties)
                .Select(x => CreateAttachment(context, x)).OfType<ICadPremiseHazardAttachment>().ToList()
            : [];

        Type = dto.Type != null
            ? new CadPremiseHazardType(dto.Type)
            : null;

        Distance = dto.Distance;
    }

    public CadPremiseHazardProximity Proximity { get; }
    public ICadPremiseHazardAddress Address { get; }
    public string RecordTitle { get; }
    public string OwnerName { get; }
    public string OwnerAddress { get; }
    public string Comments { get; }
    public CadPremiseHazardPriority Priority { get; }
    public ICollection<ICadContact> Contacts { get; }
    public ICollection<ICadPremiseHazardAttachment> Attachments { get; }
    public ICadPremiseHazardType Type { get; }
    public double? Distance { get; }

    /// <summary>
    /// Looks up or creates the evidence item by attachment id, with a type derived from the MIME
    /// type, so the same id yields the same item. It then sets a drive-based key and the MIME type,
    /// passing default for the two middle values.
    /// </summary>
    CadPremiseHazardAttachment CreateAttachment(ICadContextInternal context, V2PremiseHazardAttachment dto)
    {
        var item = context.EvidenceService.GetOrCreateItem(dto.Id, EvidenceTypeUtils.GetEvidenceTypeForContentType(dto.MimeType));
        item.UpdateFromDto(EvidenceKey.FromDrive(dto.DriveId), default, default, dto.MimeType);
        return new CadPremiseHazardAttachment(this, dto, item);
    }
}
