/*
 * Submit spec for offline submission, adding how a submit comment is handled.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;

public class OfflineSubmitSpec : BaseSubmitSpec
{
    /// <summary>
    /// If "comment" is omitted, Comment keeps CommentMode's zero value, because DisallowNull
    /// rejects only an explicit null.
    /// </summary>
    public OfflineSubmitSpec() : base(SubmitType.Offline) { }

    /// <summary>
    /// The form client submit comment mode.
    /// </summary>
    /// <example>
    /// "comment": "Omit"/"Optional"/"Required"/"Forbidden"
    /// </example> 
    [JsonProperty("comment", Required = Required.DisallowNull)]
    public CommentMode Comment { get; set; }
}
