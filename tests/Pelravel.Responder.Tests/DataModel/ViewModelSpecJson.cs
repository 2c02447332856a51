/*
 * Holds an agency spec in JSON for the field view model tests, with one offence form and one
 * record section. The field types supply the rules behind each field: the age range, the code
 * tables behind the two choices, and the address lookup. The code tables listed as downloadable
 * are the same two that the choices draw on.
 */
namespace Pelravel.Responder.Tests.DataModel;

/// <summary>
/// An agency spec with one offence form whose record holds a field of each kind the field view
/// models show here: a required name, a bounded age that a rule asks for, a choice and a multiselect over code tables
/// of the spec (one code of which has expired), and an address that the GIS verifies.
/// </summary>
internal static class ViewModelSpecJson
{
    /// <summary>
    /// The section and surname are both required but block only the complete stage. Age is
    /// optional, yet its validation rule raises an incomplete issue that also blocks only complete;
    /// the rule's empty condition tests the field itself through the path ".". Race and marks name
    /// code as their code binding and display each code by its description. Race code O has an end
    /// date in the past, so it has expired. The address field binds street, city, state, zip,
    /// latitude, longitude and a verified flag, each to its own path under $.place.
    /// </summary>
    public const string Spec = """
    {
      "packageInfo": {
        "name": "agency", "version": "4.2", "experimental": "beta", "devTools": false,
        "agencyLiveness": "training", "agencyType": "customer", "demoTools": false,
        "enabledFeatures": [], "properties": { "state": "WA" }
      },
      "forms": [{
        "name": "offence", "version": "1", "label": "Offence", "incidentType": "incidentForm",
        "ccRmsName": "OFFENCE", "category": "lawIncident", "uploadToCcRms": true,
        "titles": { "timeline": { "titleType": "text", "value": "Offence" } },
        "workflow": { "type": "complete", "submit": { "type": "online", "mode": "required" }, "attachments": null, "issue": null },
        "sections": [{
          "kind": "record", "name": "main", "label": "Main", "summary": null,
          "defaultMode": { "value": "required", "blocksOnly": ["complete"] }, "dataBinding": { "recordMetaPath": "$.meta" },
          "fields": [
            { "kind": "text", "name": "surname", "label": "Surname", "type": "name", "defaultMode": { "value": "required", "blocksOnly": ["complete"] },
              "dataBinding": { "fieldPath": "$.surname" } },
            { "kind": "integer", "name": "age", "label": "Age", "type": "years", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.age" },
              "validation": [{ "condition": { "type": "empty", "path": "." }, "message": "Give the age", "severity": "incomplete", "blocksOnly": ["complete"] }] },
            { "kind": "choice", "name": "race", "label": "Race", "type": "race", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.race", "codeBinding": "code" } },
            { "kind": "multiselectChoice", "name": "marks", "label": "Marks", "type": "marks", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.marks", "codeBinding": "code" } },
            { "kind": "address", "name": "place", "label": "Place", "type": "place", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "streetFullTextPath": "$.place.street", "cityPath": "$.place.city", "statePath": "$.place.state",
                "zipPath": "$.place.zip", "latitudePath": "$.place.lat", "longitudePath": "$.place.lon", "verifiedPath": "$.place.verified" } }
          ]
        }]
      }],
      "deprecatedForms": [],
      "codeTables": [
        { "name": "race", "codes": [{ "id": "1", "code": "W", "description": "White" }, { "id": "2", "code": "B", "description": "Black" },
                                    { "id": "3", "code": "A", "description": "Asian" },
                                    { "id": "4", "code": "O", "description": "Other", "endDate": "2001-01-01T00:00:00Z" }] },
        { "name": "marks", "codes": [{ "id": "11", "code": "S", "description": "Scar" }, { "id": "12", "code": "T", "description": "Tattoo" },
                                     { "id": "13", "code": "P", "description": "Piercing" }] }
      ],
      "fieldTypes": [
        { "type": "text", "name": "name", "copyable": true, "category": "generic", "variant": "name", "case": "mixed" },
        { "type": "integer", "name": "years", "copyable": true, "category": "generic", "minValue": 0, "maxValue": 120 },
        { "type": "choice", "name": "race", "copyable": true, "codeTable": "race", "codeBinding": { "primaryDisplay": "description", "orderBy": [] } },
        { "type": "multiselectChoice", "name": "marks", "copyable": true, "codeTable": "marks", "codeBinding": { "primaryDisplay": "description", "orderBy": [] } },
        { "type": "address", "name": "place", "copyable": true, "proximity": "near", "lookupType": "address", "lookupBoundaries": false }
      ],
      "rmsSearches": [],
      "searchDestinations": [],
      "barcodes": [],
      "searchInputForms": [],
      "searchResultMappings": [],
      "searchResults": [],
      "searchResultSourceLabels": [],
      "downloadableCodeTables": ["race", "marks"],
      "core": { "onlineSessionDuration": "PT8H", "onlineSessionExpiringSoonOffset": "PT10M", "inactivityTimeout": "PT30M", "offlineAccessDuration": "P7D" }
    }
    """;
}
