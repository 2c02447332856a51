/*
 * Describes one agency form as read from JSON: its identity and version, labels, incident type,
 * sections, optional validation and its workflow. What the client may do with the form is not
 * stored in the JSON. Instead, a FormInfo built from this spec the first time the FormInfo
 * property is read works it out, and that FormInfo is cached for the spec's lifetime.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms;

public class FormSpec : IIdentifiableSpec
{
    #region Constructors

    /// <summary>
    /// Newtonsoft calls this parameterless constructor before it sets any properties, so building
    /// the FormInfo is deferred rather than done here.
    /// </summary>
    public FormSpec()
    {
        // FormInfo copies the workflow, incident type, upload flag and ccRmsName when it is built.
        // Reading FormInfo before those properties are set, or changing them afterwards, therefore
        // leaves the cached object out of step; only Sections is read live.
        _lazyFormInfo = new Lazy<IFormInfo>(() => new FormInfo(this));
    }
    #endregion

    #region Properties

    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Specifies the version of this form sent by the agency to their client. It is intentionally
    /// not set to an enumerated type because it may be assigned arbitrary values by specific agencies.
    /// Client code should use form name + version + masterEntity type to determine the current version to show.
    /// </summary>
    [JsonProperty("version", Required = Required.Always)]
    public string Version { get; set; } = null!;

    [JsonProperty("uploadToCcRms", Required = Required.Always)]
    public bool UploadToCcRms { get; set; }

    [JsonProperty("titles", Required = Required.Always)]
    public FormTitles Titles { get; set; } = new();

    [JsonProperty("label", Required = Required.Always)]
    public string Label { get; set; } = null!;

    /// <summary>
    /// When the key is absent this stays null despite the non-nullable type, so callers must check
    /// it.
    /// </summary>
    [JsonProperty("labelTranslations", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ICollection<Translation> LabelTranslations { get; set; } = null!;

    [JsonProperty("masterEntity", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    [JsonConverter(typeof(StringEnumConverter))]
    public MasterEntity? MasterEntity { get; set; } = null!;

    [JsonProperty("incidentType", Required = Required.Always)]
    public IncidentType IncidentType { get; set; }

    [JsonProperty("ccRmsName", Required = Required.Always)]
    public string CcRmsName { get; set; } = null!;

    [JsonProperty("category", Required = Required.Always)]
    public string Category { get; set; } = null!;

    [JsonProperty("sections", Required = Required.Always)]
    public ICollection<IFormSectionSpec> Sections { get; set; } = new Collection<IFormSectionSpec>();

    [JsonProperty("validation", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ICollection<ValidationRule>? Validation { get; set; }

    [JsonProperty("workflow", Required = Required.Always)]
    public Header.Workflow.IWorkflowSpec Workflow { get; set; } = null!;

    /// <summary>
    /// Not part of the JSON; the default Lazy mode builds the FormInfo once, even under concurrent
    /// first access.
    /// </summary>
    [JsonIgnore]
    public IFormInfo FormInfo => _lazyFormInfo.Value;

    [JsonIgnore]
    private readonly Lazy<IFormInfo> _lazyFormInfo;

    #endregion
}
