/*
 * Holds the title spec a form shows on its timeline, read from the "timeline" key of the form
 * JSON.
 */
using System.ComponentModel.DataAnnotations;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

/// <summary>
/// DisallowNull makes an explicit JSON null throw, but an absent "timeline" key is accepted and
/// leaves Timeline null despite the null! initializer.
/// </summary>
public class FormTitles
{
    /// <summary>
    /// The title of the form to show in the submit lean workspace and report timeline.
    /// </summary>
    /// <example>
    ///   "timeline": {
    ///       "type": "Concat",
    ///       "components": [
    ///           { 
    ///               "type": "Field",
    ///               "field": "date",
    ///               "dateFormat": "dd-MMM-yyyy"
    ///           },
    ///           {
    ///               "type": "Fixed",
    ///               "value": "ICF Draft"
    ///           }
    ///       ]            
    ///   }
    ///    "timeline": {
    ///          "type": "Field",
    ///          "field": "title"
    ///    }
    /// </example>
    [JsonProperty("timeline", Required = Required.DisallowNull)]
    public ITitleSpec Timeline { get; set; } = null!;
}
