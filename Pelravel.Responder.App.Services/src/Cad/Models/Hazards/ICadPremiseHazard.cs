/*
 * Read-only view of a premise hazard. It gives how close the hazard is, its address, owner and
 * comments, priority, contacts, attachments, an optional type and an optional distance.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Hazards
{
    public interface ICadPremiseHazard
    {
        CadPremiseHazardProximity Proximity { get; }
        ICadPremiseHazardAddress Address { get; }
        string RecordTitle { get; }
        string OwnerName { get; }
        string OwnerAddress { get; }
        string Comments { get; }
        CadPremiseHazardPriority Priority { get; }
        ICollection<ICadContact> Contacts { get; }
        ICollection<ICadPremiseHazardAttachment> Attachments { get; }
        ICadPremiseHazardType? Type { get; }
        double? Distance { get; }
    }

}
