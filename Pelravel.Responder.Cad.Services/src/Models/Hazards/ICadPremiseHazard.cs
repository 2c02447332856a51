/*
 * One premise hazard record: its proximity, address, owner details, comments, priority, contacts,
 * attachments and type, with an optional distance. The text fields and Distance are nullable,
 * while the contacts and attachments are mutable ICollection instances.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Hazards;

public interface ICadPremiseHazard
{
    CadPremiseHazardProximity Proximity { get; }
    ICadPremiseHazardAddress Address { get; }
    string? RecordTitle { get; }
    string? OwnerName { get; }
    string? OwnerAddress { get; }
    string? Comments { get; }
    CadPremiseHazardPriority Priority { get; }
    ICollection<ICadContact> Contacts { get; }
    ICollection<ICadPremiseHazardAttachment> Attachments { get; }
    ICadPremiseHazardType Type { get; }
    double? Distance { get; }
}
