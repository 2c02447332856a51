/*
 * Builds a code table with one code per creatable incident initiate, keyed by the dictionary key.
 * Each code uses that key as both Id and ExternalId and one label for all its display texts. It
 * also gets an isActive attribute of "true" and an IncidentTypeKey attribute that carries the
 * initiate's incident type key.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Codes;

public class SimpleIncidentTypeCodeTable : CodeTable
{
    /// <summary>
    /// Attribute name under which each code stores its incident type key, so other code can read it
    /// back.
    /// </summary>
    public const string IncidentTypeKeyAttributeName = "IncidentTypeKey";

    public SimpleIncidentTypeCodeTable(IReadOnlyDictionary<string, IncidentInitiate> creatableInitiates) : base()
    {
        Name = nameof(SimpleIncidentTypeCodeTable);
        Codes = creatableInitiates.Select(def => CreateCode(def.Key, CreateLabel(def.Value), def.Value.IncidentTypeKey)).ToList();
    }

    private static string CreateLabel(IncidentInitiate def)
    {
        // A non-empty configured label wins. Otherwise the preset type picks a resource string,
        // and any unlisted type falls back to "Unknown".
        return !string.IsNullOrEmpty(def.Label) ? def.Label : def.PresetType switch
        {
            IncidentInitiatePresetType.TrafficStop => Properties.Resources.CAD_TrafficStop,
            IncidentInitiatePresetType.QuickInitiate => Properties.Resources.CAD_QuickInitiate,
            IncidentInitiatePresetType.Other => Properties.Resources.CAD_Other,
            _ => "Unknown"
        };
    }

    private static Code CreateCode(string id, string label, string incidentDefaultKey)
    {
        // Start and end dates are invariant-culture strings of DateTime.MinValue and
        // DateTime.MaxValue, so the range covers every representable date.
        return new Code
        {
            Id = id,
            ExternalId = id,
            Code1 = label,
            Description = label,
            DisplayValue = label,
            StartDate = DateTime.MinValue.ToString(CultureInfo.InvariantCulture),
            EndDate = DateTime.MaxValue.ToString(CultureInfo.InvariantCulture),
            Attributes = new List<CodeAttribute>
            {
                new()
                {
                    Name = "isActive",
                    Value = "true"
                },
                new CodeAttribute
                {
                    Name = IncidentTypeKeyAttributeName,
                    Value = incidentDefaultKey
                }
            }
        };
    }
}
