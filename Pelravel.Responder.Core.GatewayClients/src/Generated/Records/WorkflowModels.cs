/* Generated records gateway models: a form's workflow state on the server, its controls and sent status, and the properties of a workflow update. */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Records
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class WorkflowState
    {
        [Newtonsoft.Json.JsonProperty("currentStepId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrentStepId { get; set; }

        [Newtonsoft.Json.JsonProperty("currentStateComment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrentStateComment { get; set; }

        [Newtonsoft.Json.JsonProperty("controls", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<WorkflowControl> Controls { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class WorkflowControl
    {
        [Newtonsoft.Json.JsonProperty("controlType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public WorkflowControlControlType ControlType { get; set; }

        [Newtonsoft.Json.JsonProperty("controlLabel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ControlLabel { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum WorkflowControlControlType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"SUBMIT")]
        Submit = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"RECALL")]
        Recall = 1,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class WorkflowUpdateRequestProperties
    {
        [Newtonsoft.Json.JsonProperty("currentStepId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrentStepId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum CurrentStateV3SentStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = @"UNKNOWN")]
        Unknown = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"QUEUED")]
        Queued = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"SENT")]
        Sent = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"RECEIVED")]
        Received = 3,
    }
}
