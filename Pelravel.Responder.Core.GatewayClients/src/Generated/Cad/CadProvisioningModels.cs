/* Generated dispatch gateway models: an incident preset offered for creating an incident with its preset types, and the agency and jurisdictions of an active plan. */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class IncidentInitiate
    {

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("label", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Label { get; set; }

        [Newtonsoft.Json.JsonProperty("presetType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public IncidentInitiatePresetType PresetType { get; set; }

        [Newtonsoft.Json.JsonProperty("incidentTypeKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string IncidentTypeKey { get; set; }

        [Newtonsoft.Json.JsonProperty("modCirKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ModCirKey { get; set; }

        [Newtonsoft.Json.JsonProperty("initialUnitStatusKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InitialUnitStatusKey { get; set; }

        [Newtonsoft.Json.JsonProperty("incidentSourceKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string IncidentSourceKey { get; set; }

        [Newtonsoft.Json.JsonProperty("includeVehicle", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IncludeVehicle { get; set; }
    }

    public partial class ActivePlan
    {
        [Newtonsoft.Json.JsonProperty("jurisdictions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Jurisdiction> Jurisdictions { get; set; }

        [Newtonsoft.Json.JsonProperty("agencyKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AgencyKey { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum IncidentInitiatePresetType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Other")]
        Other = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"TrafficStop")]
        TrafficStop = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"QuickInitiate")]
        QuickInitiate = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"ModCirOnly")]
        ModCirOnly = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"AddToExisting")]
        AddToExisting = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"CADReminder")]
        CADReminder = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"FormE")]
        FormE = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"FormEIncomplete")]
        FormEIncomplete = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"BomgarHelpTicket")]
        BomgarHelpTicket = 8,
    }
}
