/*
 * JSON models for booking a unit on to CAD, with a converter from the gateway Unit and a check of
 * whether book-on parameters differ from earlier ones. CadBookedOnUnitStatus extends the book-on
 * parameters with the unit key and its assigned incident, so a unit's current state can be
 * compared with new parameters through HaveBookOnParametersChanged. Wire names are fixed by the
 * JsonProperty attributes, so renaming a C# property does not change the JSON.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json;


namespace Pelravel.Responder.Cad.Services.Models;


public class CadBookedOnUnitStatus : CadBookOnUserParams
{
  [JsonProperty("key")]
  public string? Key { get; init; }
  
  [JsonProperty("assignedIncidentKey")]
  public string? AssignedIncidentKey { get; init; } 
}

public static class CadBookedOnUnitStatusExtensions
{
  /// <summary>
  /// A null unit yields null. The incident, fleet and jurisdiction parts are each optional, and a
  /// missing part leaves its matching fields null. RoleId is never set here.
  /// </summary>
  public static CadBookedOnUnitStatus? ToBookedOnUnitStatus(this Pelravel.Responder.Core.GatewayClients.Generated.Cad.Unit? unit) =>
    unit is null 
      ? null 
      : new CadBookedOnUnitStatus
        {
          Key                  = unit.Key,
          UnitNumber           = unit.CallSign,
          AssignedIncidentKey  = unit.AssignedIncident?.Key,
          VehicleId            = unit.FleetAssignment?.Key,
          CoverageAreaId       = unit.JurisdictionalAssignment?.AreaKeys,
          Sector               = unit.JurisdictionalAssignment?.SectorKeys,
          Beat                 = unit.JurisdictionalAssignment?.BeatKeys,
        };
}

public class CadBookOnParams
{
  // Properties
  public CadBookOnUserParams UserParams { get; init; }
  public bool RemovePreviousSession { get; init; }
}

public class CadBookOnUserParams
{
  [JsonProperty("callsign")]
  public string? UnitNumber { get; set; }
  
  [JsonProperty("vehicleId")]
  public string? VehicleId { get; set; }
  
  [JsonProperty("role")]
  public string? RoleId { get; set; }
  
  [JsonProperty("coverageArea")]
  public ICollection<string>? CoverageAreaId { get; set; }

  [JsonProperty("sector")]
  public ICollection<string>? Sector { get; set; }

  [JsonProperty("beat")]
  public ICollection<string>? Beat { get; set; }


  /// <summary>
  /// RoleId is left out, so a role change alone reports no change. Strings compare ordinally, so
  /// "A1" and "a1" differ, and the three collections are compared by contents through
  /// AreContentsEqual.
  /// </summary>
  public bool HaveBookOnParametersChanged(CadBookOnUserParams other)
  {
    return UnitNumber != other.UnitNumber
        || VehicleId  != other.VehicleId
        || !CoverageAreaId.AreContentsEqual(other.CoverageAreaId)
        || !Sector.AreContentsEqual(other.Sector)
        || !Beat.AreContentsEqual(other.Beat);
  }
}


public class OldCadBookOnUserParams 
{
  [JsonProperty("callsign")]
  public string? UnitNumber { get; set; }
  
  [JsonProperty("role")]
  public string? RoleId { get; set; }
  
  [JsonProperty("coverageArea")]
  public string? CoverageAreaId { get; set; }
  
  [JsonProperty("isRemovePreviousSession")]
  public bool IsRemovePreviousSession { get; set; }
}
