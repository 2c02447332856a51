/*
 * Builds an in-memory code table with one always-active code per creatable incident initiate, in
 * input order. Each code takes the initiate's Id as both Id and ExternalId. Its label comes from
 * the initiate's explicit label or else its preset type. The initiate's incident type key is
 * stored as an attribute, which consumers look up by IncidentTypeKeyAttributeName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Codes;

/// <summary>
/// Provides code definitions for simple incident initiation enums
/// based on the <c>isActive</c> attribute set.
/// </summary>
public class SimpleIncidentTypeCodeTable : Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable.CodeTable
{
    /// <summary>
    /// Key of the attribute mapped to the <see cref="Code.Attributes"/>
    /// associated with the <see cref="IncidentInitiate.IncidentTypeKey"/> property of <see cref="IncidentInitiate"/>.
    /// </summary>
    public const string IncidentTypeKeyAttributeName = "IncidentTypeKey";
    
    /// <summary>
    /// Initializes a new instance of the SimpleIncidentTypeCodeTable class using the specified collection of
    /// creatable incident initiations.
    /// </summary>
    /// <remarks>Each code in the table uses the <see cref="IncidentInitiate.Id"/> for identification.
    /// If <see cref="IncidentInitiate.Label"/> is not specified but <see cref="IncidentInitiate.PresetType"/> does,
    /// the preset type will be used to generate the code label
    /// using the specific language set from <see cref="Resources"/></remarks>
    /// <param name="creatableInitiates">A list of being used to populate the code table. Each element represents a creatable incident
    /// type. Cannot be null.</param>
    public SimpleIncidentTypeCodeTable(IReadOnlyList<IncidentInitiate> creatableInitiates)
    {
        // Fixed table name shared by every instance.
        Name = "SimpleIncidentTypeCodeTable";
        Codes = creatableInitiates
            .Select(def => CreateCode(def.Id, CreateLabel(def), def.IncidentTypeKey))
            .ToList();
    }
    
    private static string CreateLabel(IncidentInitiate def)
    {
        // An explicit label takes precedence over the preset type; an empty string counts as
        // missing.
        if (!string.IsNullOrEmpty(def.Label))
        {
            return def.Label;
        }
            
        // Preset labels come from localized resources; any other preset value falls back to the
        // literal "Unknown". For example, an initiate with no label and PresetType TrafficStop
        // gets Resources.CAD_TrafficStop.
        return def.PresetType switch
        {
            IncidentInitiatePresetType.TrafficStop => Resources.CAD_TrafficStop,
            IncidentInitiatePresetType.QuickInitiate => Resources.CAD_QuickInitiate,
            IncidentInitiatePresetType.Other => Resources.CAD_Other,
            _ => "Unknown"
        };
    }
    
    private static Code CreateCode(string id, string label, string incidentDefaultKey)
    {
        // One label fills Code1, Description and DisplayValue. The dates run from
        // DateTime.MinValue to DateTime.MaxValue, formatted with the invariant culture, so the
        // validity window is as wide as possible and the text does not depend on the device's
        // locale.
        return new Code()
        {
            Id = id,
            ExternalId = id,
            Code1 = label,
            Description = label,
            DisplayValue = label,
            StartDate = DateTime.MinValue.ToString(System.Globalization.CultureInfo.InvariantCulture),
            EndDate = DateTime.MaxValue.ToString(System.Globalization.CultureInfo.InvariantCulture),
            Attributes = new List<CodeAttribute>
            {
                new()
                {
                    // Every code is marked active, whatever the initiate contains.
                    Name = "isActive",
                    Value = "true"
                },
                new()
                {
                    Name = IncidentTypeKeyAttributeName,
                    Value = incidentDefaultKey
                }
            }
        };
    }
}
