/*
 * Registers two-way AutoMapper maps between the CAD gateway DTOs and the streaming DTOs of the
 * same names. This lets objects received over streaming be turned into CAD types and back. Most
 * maps rely on AutoMapper matching members by name. Nested types such as addresses, jurisdictions,
 * vehicles and premise hazard parts each have their own map, so child objects are mapped member by
 * member instead of failing. A few maps exclude named members through IgnoreMember, and some pairs
 * map two CAD types onto one streaming type.
 */
using AutoMapper;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Cad.Services.Internal.Extensions;
using StreamingDtos = Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Distribution;

public class DistributionAutoMapperProfile : Profile
{
    public DistributionAutoMapperProfile()
    {
        // ReverseMap adds the streaming-to-CAD direction. Without it, only CAD-to-streaming
        // mapping would be configured for the pair.
        this.CreateMap<Unit, StreamingDtos.Unit>()
            .ReverseMap();

        this.CreateMap<UnitSummary, StreamingDtos.UnitSummary>()
            .ReverseMap();

        this.CreateMap<UnitHandle_2, StreamingDtos.UnitHandle_2>()
            .ReverseMap();

        this.CreateMap<Address, StreamingDtos.Address>()
            .ReverseMap();

        this.CreateMap<Address_2, StreamingDtos.Address_2>()
            .ReverseMap();

        this.CreateMap<Jurisdiction_2, StreamingDtos.Jurisdiction_2>()
            .ReverseMap();

        this.CreateMap<Jurisdiction, StreamingDtos.Jurisdiction>()
            .ReverseMap();

        this.CreateMap<JurisdictionalAssignment_2, StreamingDtos.JurisdictionalAssignment_2>()
            .ReverseMap();

        // EntityId is excluded through IgnoreMember, so convention matching does not fill it for
        // this pair.
        this.CreateMap<IncidentHandle_2, StreamingDtos.IncidentHandle_2>()
            .IgnoreMember(v => v.EntityId)
            .ReverseMap();

        this.CreateMap<UnitComment, StreamingDtos.UnitComment>()
            .ReverseMap();

        this.CreateMap<SingleDispatchIncident, StreamingDtos.SingleDispatchIncident>()
            .ReverseMap();

        this.CreateMap<InvolvedVehicle, StreamingDtos.InvolvedVehicle>()
            .ReverseMap();

        this.CreateMap<DispatchableIncident, StreamingDtos.DispatchableIncident>()
            .ReverseMap();

        // The license expiration month and year are excluded, so they are not carried by this map.
        this.CreateMap<Vehicle, StreamingDtos.Vehicle>()
            .IgnoreMember(v => v.LicenseExpirationMonth)
            .IgnoreMember(v => v.LicenseExpirationYear)
            .ReverseMap();

        this.CreateMap<Subject, StreamingDtos.Subject>()
            .ReverseMap();

        this.CreateMap<Person, StreamingDtos.Person>()
            .ReverseMap();

        this.CreateMap<PrimaryUnit, StreamingDtos.PrimaryUnit>()
            .ReverseMap();

        this.CreateMap<IncidentSummary, StreamingDtos.IncidentSummary>()
            .ReverseMap();

        // Both IncidentSummary and ETaggedIncidentSummary map to the same streaming
        // IncidentSummary. The two reverse maps are told apart by the destination type the caller
        // asks for.
        this.CreateMap<ETaggedIncidentSummary, StreamingDtos.IncidentSummary>()
            .ReverseMap();

        // The Location Type member is excluded from this map.
        this.CreateMap<Location, StreamingDtos.Location>()
            .IgnoreMember(l => l.Type)
            .ReverseMap();

        this.CreateMap<ANIALI, StreamingDtos.ANIALI>()
            .ReverseMap();

        this.CreateMap<Nature, StreamingDtos.Nature>()
            .ReverseMap();

        this.CreateMap<IncidentComment, StreamingDtos.IncidentComment>()
            .ReverseMap();

        this.CreateMap<IncidentHandle, StreamingDtos.IncidentHandle>()
            .ReverseMap();

        this.CreateMap<Disposition, StreamingDtos.Disposition>()
            .ReverseMap();

        this.CreateMap<UnitFeed, StreamingDtos.UnitFeed>()
            .ReverseMap();
        
        this.CreateMap<ReportNumber, StreamingDtos.ReportNumber>()
            .ReverseMap();

        this.CreateMap<E911, StreamingDtos.E911>()
            .ReverseMap();

        // Disposition_2 also targets the streaming Disposition, so both CAD disposition types
        // share one streaming form.
        this.CreateMap<Disposition_2, StreamingDtos.Disposition>()
            .ReverseMap();

        this.CreateMap<GpsData, StreamingDtos.GpsData>()
            .ReverseMap();

        // EntityId is excluded here as well, matching the IncidentHandle_2 map above.
        this.CreateMap<IncidentFeed, StreamingDtos.IncidentFeed>()
            .IgnoreMember(v => v.EntityId)
            .ReverseMap();
        
        this.CreateMap<Personnel, StreamingDtos.Personnel>()
            .ReverseMap();

        this.CreateMap<PersonnelHandle_2, StreamingDtos.PersonnelHandle_2>()
            .ReverseMap();
        
        this.CreateMap<Capability, StreamingDtos.Capability>()
            .ReverseMap();

        this.CreateMap<Equipment, StreamingDtos.Equipment>()
            .ReverseMap();
        
        this.CreateMap<Fleet, StreamingDtos.Fleet>()
            .ReverseMap();

        this.CreateMap<ApiVersion_2, StreamingDtos.ApiVersion_2>()
            .ReverseMap();

        this.CreateMap<DeviceHandle_2, StreamingDtos.DeviceHandle_2>()
            .ReverseMap();

        // The plain DeviceHandle maps onto the streaming DeviceHandle_2, the same target as the
        // CAD DeviceHandle_2.
        this.CreateMap<DeviceHandle, StreamingDtos.DeviceHandle_2>()
            .ReverseMap();
     
        // The premise hazard types need a map for each nested part, so hazards with addresses,
        // contacts, attachments and devices map in full.
        this.CreateMap<V2PremiseHazards, StreamingDtos.V2PremiseHazards>()
            .ReverseMap();

        this.CreateMap<V2PremiseHazard, StreamingDtos.V2PremiseHazard>()
            .ReverseMap();

        this.CreateMap<V2PremiseHazardAddress, StreamingDtos.V2PremiseHazardAddress>()
            .ReverseMap();

        this.CreateMap<V2PremiseHazardType, StreamingDtos.V2PremiseHazardType>()
            .ReverseMap();

        this.CreateMap<V2PremiseHazardArea, StreamingDtos.V2PremiseHazardArea>()
            .ReverseMap();

        this.CreateMap<V2PremiseHazardContact, StreamingDtos.V2PremiseHazardContact>()
            .ReverseMap();

        this.CreateMap<V2PremiseHazardAttachment, StreamingDtos.V2PremiseHazardAttachment>()
            .ReverseMap();

        this.CreateMap<V2PremiseHazardDevice, StreamingDtos.V2PremiseHazardDevice>()
            .ReverseMap();
    }
}
