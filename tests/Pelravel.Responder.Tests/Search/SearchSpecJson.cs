/*
 * Holds one agency spec as a raw JSON string, which SearchScreenTests parses and then edits before
 * it turns it into a SpecRoot. The spec defines a single search input form, personSearch, with a
 * required surname and an optional first name, plus the standard person result that national
 * results are shown with.
 */
namespace Pelravel.Responder.Tests.Search;

/// <summary>
/// An agency spec with a person search: its input form goes to the national database always and to
/// the state database once a first name is entered, and a person from the national database shows
/// as the standard person result.
/// </summary>
internal static class SearchSpecJson
{
    /// <summary>
    /// The vehicle search names vehicleSearch, which is not in searchInputForms here, and barcodes
    /// is empty, so the tests add both before use. The destination rules send every person search
    /// to national and add state only when firstName is populated, so a search with just the
    /// surname DOE goes to national alone. Results from the NCIC source are labelled National
    /// through searchResultSourceLabels, and the name field type is upper case.
    /// </summary>
    public const string Spec = """
    {
      "packageInfo": {
        "name": "agency", "version": "4.2", "experimental": "beta", "devTools": false,
        "agencyLiveness": "training", "agencyType": "customer", "demoTools": false,
        "enabledFeatures": [], "properties": { "state": "WA" }
      },
      "forms": [],
      "deprecatedForms": [],
      "codeTables": [],
      "fieldTypes": [{ "type": "text", "name": "name", "copyable": true, "category": "generic", "variant": "name", "case": "upper" }],
      "searches": {
        "person": { "manualSearchInputForm": "personSearch" },
        "vehicle": { "manualSearchInputForm": "vehicleSearch" }
      },
      "rmsSearches": [],
      "searchDestinations": [
        { "category": "commonQuery", "name": "national", "destination": "NCIC", "requestTypes": ["QW"] },
        { "category": "commonQuery", "name": "state", "destination": "DOL", "requestTypes": ["DL"] }
      ],
      "barcodes": [],
      "searchInputForms": [{
        "name": "personSearch", "label": "Person",
        "titles": { "timeline": { "titleType": "text", "value": "Person search" } },
        "fields": [
          { "kind": "text", "name": "surname", "type": "name", "defaultMode": "required", "dataBinding": { "fieldPath": "$.surname" } },
          { "kind": "text", "name": "firstName", "type": "name", "defaultMode": "optional", "dataBinding": { "fieldPath": "$.firstName" } }
        ],
        "destinations": [
          { "type": "always", "destinations": ["national"] },
          { "type": "when", "condition": { "type": "populated", "path": "firstName" }, "destinations": ["state"] }
        ]
      }],
      "searchResultMappings": [{ "category": "commonQuery", "model": "person", "result": "person" }],
      "searchResults": [{
        "kind": "standard", "name": "person", "label": "Person", "resultType": "person",
        "summary": {
          "title": { "kind": "text", "name": "name", "type": "name", "dataBinding": { "fieldPath": "$.name" } },
          "subtitles": [],
          "fields": []
        },
        "sections": [
          { "kind": "record", "name": "details", "mode": "visible", "dataBinding": { "recordMetaPath": "$" },
            "fields": [{ "kind": "text", "name": "name", "mode": "visible", "type": "name", "dataBinding": { "fieldPath": "$.name" } }] }
        ]
      }],
      "searchResultSourceLabels": [{ "category": "commonQuery", "source": "NCIC", "label": "National" }],
      "downloadableCodeTables": [],
      "core": { "onlineSessionDuration": "PT8H", "onlineSessionExpiringSoonOffset": "PT10M", "inactivityTimeout": "PT30M", "offlineAccessDuration": "P7D" }
    }
    """;
}
