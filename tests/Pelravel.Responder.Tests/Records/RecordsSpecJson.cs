/*
 * Holds the agency spec that RecordsTestHost deserializes into a SpecRoot and serves through its
 * faked spec service. Its one form, fieldReport, has a single record section named main. The
 * section's two text fields give the node paths main/summary and main/place that the tests read
 * and write. The summary's required mode is what blocks completion until it is filled, while place
 * is optional. The lists of code tables, searches and barcodes are empty, so nothing is looked up
 * or downloaded for them.
 */
namespace Pelravel.Responder.Tests.Records;

/// <summary>
/// An agency spec with one records form: a field report that the officer completes on the device
/// and that is uploaded to the records system, with a required summary and an optional location
/// text.
/// </summary>
internal static class RecordsSpecJson
{
    /// <summary>
    /// Each field binds its value to a path under $.data, and both fields use the sentence field
    /// type, which must be declared in fieldTypes for the spec to resolve.
    /// </summary>
    public const string Spec = """
    {
      "packageInfo": {
        "name": "agency", "version": "4.2", "experimental": "beta", "devTools": false,
        "agencyLiveness": "training", "agencyType": "customer", "demoTools": false,
        "enabledFeatures": [], "properties": { "state": "WA" }
      },
      "forms": [{
        "name": "fieldReport", "version": "3", "label": "Field report", "incidentType": "none",
        "ccRmsName": "FIELD_REPORT", "category": "other", "uploadToCcRms": true,
        "titles": { "timeline": { "titleType": "text", "value": "Field report" } },
        "workflow": { "type": "complete", "submit": null, "attachments": null, "issue": null },
        "sections": [{
          "kind": "record", "name": "main", "label": "Main", "summary": null,
          "defaultMode": { "value": "required", "blocksOnly": null }, "dataBinding": { "recordMetaPath": "$.data.meta" },
          "fields": [
            { "kind": "text", "name": "summary", "type": "sentence", "defaultMode": { "value": "required", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.data.summary" } },
            { "kind": "text", "name": "place", "type": "sentence", "defaultMode": { "value": "optional", "blocksOnly": null },
              "dataBinding": { "fieldPath": "$.data.place" } }
          ]
        }]
      }],
      "deprecatedForms": [],
      "codeTables": [],
      "fieldTypes": [
        { "type": "text", "name": "sentence", "copyable": true, "category": "generic", "variant": "sentence", "case": "mixed" }
      ],
      "rmsSearches": [],
      "searchDestinations": [],
      "barcodes": [],
      "searchInputForms": [],
      "searchResultMappings": [],
      "searchResults": [],
      "searchResultSourceLabels": [],
      "downloadableCodeTables": [],
      "core": { "onlineSessionDuration": "PT8H", "onlineSessionExpiringSoonOffset": "PT10M", "inactivityTimeout": "PT30M", "offlineAccessDuration": "P7D" }
    }
    """;
}
