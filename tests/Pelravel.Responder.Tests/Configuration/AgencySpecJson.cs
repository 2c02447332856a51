/*
 * Holds one complete agency spec as JSON for tests that read configuration. Names tie its parts
 * together: every form field's type matches a fieldTypes entry of the same name and kind, the race
 * choice names the race code table, the sum on weightTotal reads $.weight from each entry of the
 * vehicles list, and the person search's destinations name entries in searchDestinations. It
 * covers record and list sections, a list nested in a record, conditional modes and pools, and a
 * search result with a compound subtitle.
 */
namespace Pelravel.Responder.Tests.Configuration;

/// <summary>
/// An agency spec as the gateway sends it: one form with record and list sections over the field
/// kinds, a field type of each kind those fields name, and a person search with its result.
/// </summary>
internal static class AgencySpecJson
{
    /// <summary>
    /// A raw string literal: the closing quotes' indentation is removed from every line, so the
    /// JSON starts at column zero. The core values are ISO 8601 durations: an 8-hour online
    /// session, a 10-minute expiring-soon offset, a 30-minute inactivity timeout and 7 days of
    /// offline access. Modes take two shapes, an object with value and blocksOnly in forms and a
    /// bare string in search input and result fields; the issue pool defaults to citation and
    /// switches to warning under the hasCurrentCadIncident condition.
    /// </summary>
    public const string Spec = """
    {
      "packageInfo": {
        "name": "agency", "version": "4.2", "experimental": "beta", "devTools": false,
        "agencyLiveness": "training", "agencyType": "customer", "demoTools": false,
        "enabledFeatures": ["cad", "notes"], "properties": { "state": "WA" }
      },
      "forms": [{
        "name": "arrest", "version": "3", "label": "Arrest", "incidentType": "incidentForm",
        "ccRmsName": "ARREST", "category": "arrest", "uploadToCcRms": true,
        "titles": { "timeline": { "titleType": "text", "value": "Arrest" } },
        "validation": [{ "condition": { "type": "linkQueriesToCadIncidentsPermission", "permission": "required" }, "message": "Link the incident" }],
        "workflow": {
          "type": "complete",
          "submit": { "type": "online", "mode": "required" },
          "attachments": null,
          "issue": { "type": "ticket", "print": null, "serialNumber": { "pool": {
            "type": "choose", "defaultPoolType": "citation",
            "conditionalPoolTypes": [{ "condition": { "type": "hasCurrentCadIncident" }, "poolType": "warning" }] } } }
        },
        "sections": [{
          "kind": "record", "name": "main", "label": "Main", "summary": null, "defaultMode": { "value": "optional", "blocksOnly": null },
          "dataBinding": { "recordMetaPath": "$.meta" },
          "fields": [
            { "kind": "text", "name": "surname", "type": "name", "defaultMode": { "value": "required", "blocksOnly": ["submit"] },
              "dataBinding": { "fieldPath": "$.surname" }, "entityBinding": { "fieldPath": "$.person.surname" } },
            { "kind": "choice", "name": "race", "type": "race", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dynamicMode": [{ "condition": { "type": "hasCurrentCadIncident" }, "mode": { "value": "readOnly", "blocksOnly": null } }],
              "dataBinding": { "fieldPath": "$.race", "codeBinding": "race" } },
            { "kind": "integer", "name": "weightTotal", "type": "count", "defaultMode": { "value": "readOnly", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.weightTotal" },
              "calculatedValue": { "type": "sum", "overwrite": "always", "listPath": "$.vehicles", "path": "$.weight" } },
            { "kind": "age", "name": "age", "type": "age", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "exactOrMinPath": "$.ageMin", "maxPath": "$.ageMax" } },
            { "kind": "richText", "name": "narrative", "type": "narrative", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.narrative" } },
            { "kind": "list", "name": "vehicles", "label": "Vehicles", "itemLabel": "Vehicle", "masterEntity": "vehicle",
              "defaultMode": { "value": "optional", "blocksOnly": null }, "defaultItemMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "listContentsPath": "$.vehicles" },
              "fields": [
                { "kind": "dependentChoice", "name": "model", "type": "model", "dependsOn": "make",
                  "defaultMode": { "value": "optional", "blocksOnly": null }, "dataBinding": { "fieldPath": "$.model", "codeBinding": "model" } },
                { "kind": "measurement", "name": "weight", "type": "weight", "defaultMode": { "value": "optional", "blocksOnly": null },
                  "dataBinding": { "exactOrMinPath": "$.weight" } }
              ] }
          ]
        }, {
          "kind": "list", "name": "charges", "label": "Charges", "summary": null, "itemLabel": "Charge", "masterEntity": "person",
          "defaultMode": { "value": "optional", "blocksOnly": null }, "defaultItemMode": { "value": "required", "blocksOnly": null },
          "dataBinding": { "listContentsPath": "$.charges" },
          "fields": [{ "kind": "address", "name": "place", "type": "place", "defaultMode": { "value": "optional", "blocksOnly": null },
                       "dataBinding": { "latitudePath": "$.lat", "longitudePath": "$.lon" } }]
        }]
      }],
      "deprecatedForms": [],
      "codeTables": [{ "name": "race", "codes": [{ "id": "1", "code": "W", "description": "White" }] }],
      "fieldTypes": [
        { "type": "text", "name": "name", "copyable": true, "category": "generic", "variant": "name", "case": "upper" },
        { "type": "choice", "name": "race", "copyable": true, "codeTable": "race", "codeBinding": { "primaryDisplay": "description", "orderBy": [] } },
        { "type": "dependentChoice", "name": "model", "copyable": false, "codeTable": "model", "codeBinding": { "primaryDisplay": "code", "orderBy": [] } },
        { "type": "integer", "name": "count", "copyable": false, "category": "generic" },
        { "type": "age", "name": "age", "copyable": true, "variant": "range" },
        { "type": "measurement", "name": "weight", "copyable": true, "variant": "weightInPoundsExact" },
        { "type": "richText", "name": "narrative", "copyable": false },
        { "type": "address", "name": "place", "copyable": true, "proximity": "here", "lookupType": "address", "lookupBoundaries": true }
      ],
      "rmsSearches": [],
      "searchDestinations": [
        { "category": "rms", "name": "records", "masterEntity": "person" },
        { "category": "commonQuery", "name": "state", "destination": "NCIC", "requestTypes": ["QW"] }
      ],
      "barcodes": [],
      "searchInputForms": [{
        "name": "personSearch", "label": "Person",
        "titles": { "timeline": { "titleType": "text", "value": "Person search" } },
        "fields": [{ "kind": "text", "name": "surname", "type": "name", "defaultMode": "required", "dataBinding": { "fieldPath": "$.surname" } }],
        "destinations": [
          { "type": "always", "destinations": ["records"] },
          { "type": "when", "condition": { "type": "populated", "path": "surname" }, "destinations": ["state"] }
        ],
        "linkToCurrentCadIncidentCondition": { "type": "hasCurrentCadIncident" }
      }],
      "searchResultMappings": [],
      "searchResults": [{
        "kind": "standard", "name": "person", "label": "Person", "resultType": "person",
        "summary": {
          "title": { "kind": "text", "name": "name", "type": "name", "dataBinding": { "fieldPath": "$.name" } },
          "subtitles": [{ "kind": "compound", "name": "born",
            "display": { "displayType": "concatenate", "components": [
              { "componentType": "fieldValue", "field": "dob" }, { "componentType": "separator", "value": ", ", "priority": 1 } ] },
            "fields": [{ "kind": "date", "name": "dob", "type": "date", "dataBinding": { "fieldPath": "$.dob" } }] }],
          "fields": []
        },
        "sections": [
          { "kind": "record", "name": "details", "mode": "visible", "dataBinding": { "recordMetaPath": "$" },
            "fields": [{ "kind": "text", "name": "name", "mode": "visible", "type": "name", "dataBinding": { "fieldPath": "$.name" } }] },
          { "kind": "list", "name": "warrants", "mode": "hidden", "itemLabel": "Warrant",
            "dataBinding": { "listContentsPath": "$.warrants" }, "fields": [] }
        ]
      }],
      "searchResultSourceLabels": [],
      "downloadableCodeTables": ["race"],
      "core": { "onlineSessionDuration": "PT8H", "onlineSessionExpiringSoonOffset": "PT10M", "inactivityTimeout": "PT30M", "offlineAccessDuration": "P7D" }
    }
    """;
}
