/*
 * Holds two test inputs as string constants: an agency spec in JSON and a raw driver licence
 * barcode. The spec links the barcode to the form through a chain of paths. Each barcode mapping
 * field reads a barcode property and writes it to an entity jsonPath. The subject section's
 * entityBinding fieldPath matches that jsonPath, and its dataBinding fieldPath puts the same value
 * under $.subject in the form document. A path changed on one side of this chain no longer matches
 * the other. The main section tests field behaviour instead: modes, calculated values and type
 * ranges.
 */
namespace Pelravel.Responder.Tests.DataModel;

/// <summary>
/// An agency spec with one incident form: a main record whose fields carry a requirement, a
/// dynamic mode, a copy and an age calculation and bounded ranges, and a person record that a
/// driver licence barcode fills through the spec's barcode mapping.
/// </summary>
internal static class FormSpecJson
{
    /// <summary>
    /// In the main record, surname is required but blocks only the submit stage. Alias is hidden
    /// until its dynamic mode's populated condition on ../surname, a path relative to the field,
    /// makes it optional. DisplayName is read-only and copies surname. Age is computed from ../dob
    /// against a literal ageOn value, not a path, and the years type bounds it to 0–120. Weight
    /// binds exactOrMinPath and its type bounds it to 50–500. totalLoad sums the min part of each
    /// vehicle's load with overwrite always, not default. Licence is the only field whose barcode
    /// property name, licenseNumber, differs from its own. The core durations are ISO 8601: eight
    /// hours, ten minutes, thirty minutes and seven days.
    /// </summary>
    public const string Spec = """
    {
      "packageInfo": {
        "name": "agency", "version": "4.2", "experimental": "beta", "devTools": false,
        "agencyLiveness": "training", "agencyType": "customer", "demoTools": false,
        "enabledFeatures": ["cad"], "properties": { "state": "WA" }
      },
      "forms": [{
        "name": "incident", "version": "1", "label": "Incident", "incidentType": "incidentForm",
        "ccRmsName": "INCIDENT", "category": "lawIncident", "uploadToCcRms": true,
        "titles": { "timeline": { "titleType": "text", "value": "Incident" } },
        "workflow": { "type": "complete", "submit": { "type": "online", "mode": "required" }, "attachments": null, "issue": null },
        "sections": [{
          "kind": "record", "name": "main", "label": "Main", "summary": null,
          "defaultMode": { "value": "required", "blocksOnly": null }, "dataBinding": { "recordMetaPath": "$.meta" },
          "fields": [
            { "kind": "text", "name": "surname", "type": "name", "defaultMode": { "value": "required", "blocksOnly": ["submit"] },
              "dataBinding": { "fieldPath": "$.surname" } },
            { "kind": "text", "name": "alias", "type": "name", "defaultMode": { "value": "hidden", "blocksOnly": null },
              "dynamicMode": [{ "condition": { "type": "populated", "path": "../surname" }, "mode": { "value": "optional", "blocksOnly": null } }],
              "dataBinding": { "fieldPath": "$.alias" } },
            { "kind": "text", "name": "displayName", "type": "name", "defaultMode": { "value": "readOnly", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.displayName" },
              "calculatedValue": { "type": "copy", "overwrite": "default", "path": "../surname" } },
            { "kind": "date", "name": "dob", "type": "date", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.dob" } },
            { "kind": "integer", "name": "age", "type": "years", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.age" },
              "calculatedValue": { "type": "ageFromDateOfBirth", "overwrite": "default",
                "dateOfBirth": { "path": "../dob" }, "ageOn": { "value": "2024-06-15" } } },
            { "kind": "measurement", "name": "weight", "type": "weight", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "exactOrMinPath": "$.weight" } },
            { "kind": "list", "name": "vehicles", "label": "Vehicles", "itemLabel": "Vehicle",
              "defaultMode": { "value": "optional", "blocksOnly": null }, "defaultItemMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "listContentsPath": "$.vehicles" },
              "fields": [{ "kind": "measurement", "name": "load", "type": "weight", "defaultMode": { "value": "optional", "blocksOnly": null },
                           "dataBinding": { "exactOrMinPath": "$.load" } }] },
            { "kind": "integer", "name": "totalLoad", "type": "count", "defaultMode": { "value": "readOnly", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.totalLoad" },
              "calculatedValue": { "type": "sum", "overwrite": "always", "listPath": "../vehicles", "path": "load:min" } }
          ]
        }, {
          "kind": "record", "name": "subject", "label": "Subject", "summary": null, "masterEntity": "person",
          "defaultMode": { "value": "optional", "blocksOnly": null }, "dataBinding": { "recordMetaPath": "$.subject.meta" },
          "entityBinding": { "recordMetaPath": "$.meta" },
          "fields": [
            { "kind": "text", "name": "lastName", "type": "name", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.subject.lastName" }, "entityBinding": { "fieldPath": "$.lastName" } },
            { "kind": "text", "name": "firstName", "type": "name", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.subject.firstName" }, "entityBinding": { "fieldPath": "$.firstName" } },
            { "kind": "date", "name": "birthDate", "type": "date", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.subject.birthDate" }, "entityBinding": { "fieldPath": "$.birthDate" } },
            { "kind": "text", "name": "licence", "type": "name", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.subject.licence" }, "entityBinding": { "fieldPath": "$.licence" } }
          ]
        }]
      }],
      "deprecatedForms": [],
      "codeTables": [],
      "fieldTypes": [
        { "type": "text", "name": "name", "copyable": true, "category": "generic", "variant": "name", "case": "mixed" },
        { "type": "date", "name": "date", "copyable": true, "proximity": "farPast" },
        { "type": "integer", "name": "years", "copyable": true, "category": "generic", "minValue": 0, "maxValue": 120 },
        { "type": "integer", "name": "count", "copyable": true, "category": "generic" },
        { "type": "measurement", "name": "weight", "copyable": true, "variant": "weightInPoundsExact", "minValue": 50, "maxValue": 500 }
      ],
      "rmsSearches": [],
      "searchDestinations": [],
      "barcodes": [{ "type": "driverLicense", "entities": [{ "masterEntity": "person", "fields": [
        { "type": "text", "name": "lastName", "entityBinding": { "jsonPath": "$.lastName" }, "barcodeBinding": { "property": "lastName" } },
        { "type": "text", "name": "firstName", "entityBinding": { "jsonPath": "$.firstName" }, "barcodeBinding": { "property": "firstName" } },
        { "type": "date", "name": "birthDate", "entityBinding": { "jsonPath": "$.birthDate" }, "barcodeBinding": { "property": "birthDate" } },
        { "type": "text", "name": "licence", "entityBinding": { "jsonPath": "$.licence" }, "barcodeBinding": { "property": "licenseNumber" } }
      ] }] }],
      "searchInputForms": [],
      "searchResultMappings": [],
      "searchResults": [],
      "searchResultSourceLabels": [],
      "downloadableCodeTables": [],
      "core": { "onlineSessionDuration": "PT8H", "onlineSessionExpiringSoonOffset": "PT10M", "inactivityTimeout": "PT30M", "offlineAccessDuration": "P7D" }
    }
    """;

    /// <summary>An AAMVA driver licence barcode as a scanner reads it.</summary>
    public const string DriverLicenceBarcode =
        "@\n\u001e\rANSI 636014090102DL00410247ZC02880008DLDAQD1234567\nDCSPUBLIC\nDACJOHN\nDADQUINCY\nDCUJR\nDBB06151985\nDBA06152030\nDBD06152022\nDBC1\nDAYBRO\nDAZBLK\nDAU070 IN\nDAW180\nDCE4\nDCLW\nDAG123 MAIN ST\nDAIANYTOWN\nDAJCA\nDAK902230000  \nDCGUSA\nDCF0123456789ABCDEF\nDCAC\nDCBNONE\nDCDNONE\nDCMD\nDCNNONE\nDCONONE\n\rZCZCAX\n\r";
}
