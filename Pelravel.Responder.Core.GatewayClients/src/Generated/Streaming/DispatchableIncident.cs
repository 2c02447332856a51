namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DispatchableIncident
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("key", Required = Newtonsoft.Json.Required.Always)]
        public string? Key { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("alias", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Alias { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("disciplineKey", Required = Newtonsoft.Json.Required.Always)]
        public string? DisciplineKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("agencyKey", Required = Newtonsoft.Json.Required.Always)]
        public string? AgencyKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("agencyAlias", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? AgencyAlias { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("priority", Required = Newtonsoft.Json.Required.Always)]
        public string? Priority { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("nature", Required = Newtonsoft.Json.Required.Always)]
        public Nature Nature { get; set; } = new Nature();

        [Newtonsoft.Json.JsonPropertyAttribute("statusKey", Required = Newtonsoft.Json.Required.Always)]
        public string? StatusKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("statusCategory", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? StatusCategory { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenStatusDeclared", Required = Newtonsoft.Json.Required.Always)]
        public System.DateTimeOffset WhenStatusDeclared { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenStatusExpires", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenStatusExpires { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("comments", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<IncidentComment>? Comments { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("associatedIncidents", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<IncidentHandle>? AssociatedIncidents { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("dispositions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Disposition>? Dispositions { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("proqaDeterminantKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? ProqaDeterminantKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isScheduled", Required = Newtonsoft.Json.Required.Always)]
        public bool IsScheduled { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("incidentSourceKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? IncidentSourceKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("location", Required = Newtonsoft.Json.Required.Always)]
        public Location Location { get; set; } = new Location();

        [Newtonsoft.Json.JsonPropertyAttribute("whenFirstUnitArrived", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenFirstUnitArrived { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenFirstUnitEnrouted", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenFirstUnitEnrouted { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("assignedUnits", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<UnitFeed>? AssignedUnits { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("primaryUnit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public UnitFeed? PrimaryUnit { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("reportNumbers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<ReportNumber>? ReportNumbers { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("alertCount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? AlertCount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("createdUserAlias", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? CreatedUserAlias { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("createdUserAgencyAlias", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? CreatedUserAgencyAlias { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("reportingDistrictNames", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string>? ReportingDistrictNames { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("e911Details", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<E911>? E911Details { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("initialIRFKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? InitialIRFKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("currentIRFKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? CurrentIRFKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenFirstUnitDispatched", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenFirstUnitDispatched { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenFirstUnitAssigned", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenFirstUnitAssigned { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenUpdated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenUpdated { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("historicUnits", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<UnitFeed>? HistoricUnits { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        { 
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }

}
