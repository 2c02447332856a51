namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming {
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IncidentSummary
    {
        [Newtonsoft.Json.JsonProperty("incidentHandle", Required = Newtonsoft.Json.Required.Always, PropertyName="incidentHandle")]
        public IncidentHandle IncidentHandle { get; set; } = new IncidentHandle();
    
        [Newtonsoft.Json.JsonProperty("nature", Required = Newtonsoft.Json.Required.Always, PropertyName="nature")]
        public Nature Nature { get; set; } = new Nature();
    
        [Newtonsoft.Json.JsonProperty("location", Required = Newtonsoft.Json.Required.Always, PropertyName="location")]
        public Location Location { get; set; } = new Location();
    
        [Newtonsoft.Json.JsonProperty("primaryUnit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="primaryUnit")]
        public PrimaryUnit PrimaryUnit { get; set; }
    
        [Newtonsoft.Json.JsonProperty("assignedUnits", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="assignedUnits")]
        public System.Collections.Generic.ICollection<UnitHandle_2> AssignedUnits { get; set; }
    
        [Newtonsoft.Json.JsonProperty("statusKey", Required = Newtonsoft.Json.Required.Always, PropertyName="statusKey")]
        public string StatusKey { get; set; }
    
        [Newtonsoft.Json.JsonProperty("whenStatusExpires", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="whenStatusExpires")]
        public System.DateTimeOffset? WhenStatusExpires { get; set; }
    
        [Newtonsoft.Json.JsonProperty("whenStatusDeclared", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="whenStatusDeclared")]
        public System.DateTimeOffset? WhenStatusDeclared { get; set; }
    
        [Newtonsoft.Json.JsonProperty("disciplineKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="disciplineKey")]
        public string DisciplineKey { get; set; }
    
        [Newtonsoft.Json.JsonProperty("whenCreated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="whenCreated")]
        public System.DateTimeOffset? WhenCreated { get; set; }
    
        [Newtonsoft.Json.JsonProperty("agencyKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="agencyKey")]
        public string AgencyKey { get; set; }
    
        [Newtonsoft.Json.JsonProperty("priority", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="priority")]
        public string Priority { get; set; }
    
        [Newtonsoft.Json.JsonProperty("statusCategoryKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="statusCategoryKey")]
        public string StatusCategoryKey { get; set; }
    
        [Newtonsoft.Json.JsonProperty("isScheduled", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="isScheduled")]
        public bool? IsScheduled { get; set; }
    
        [Newtonsoft.Json.JsonProperty("reportNumbers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="reportNumbers")]
        public System.Collections.Generic.ICollection<ReportNumber> ReportNumbers { get; set; }
    
        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    }
}
