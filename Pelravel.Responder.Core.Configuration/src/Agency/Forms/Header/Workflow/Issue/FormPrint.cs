/*
 * Print settings used when a ticket is rendered: the template asset and the page layout. The JSON
 * keys and shape are the same as the template and layout of PdfFromHtmlFormAttachment.
 */
using System.ComponentModel.DataAnnotations;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;

/// <summary>
/// Both keys reject an explicit null, but an absent key leaves Template or Layout null despite the
/// null! initializers. A print object with only one key therefore deserializes with the other still
/// null.
/// </summary>
public class FormPrint
{
    /// <summary>
    /// Reference to the Print Template file asset to use to create the PDF
    /// ⚠️ This file asset will always be automatically set at the same url as the form.json file with .print.pug extension.
    /// </summary>
    /// <example>
    /// "template": ".../evidence.print.pug"
    /// </example>
    [JsonProperty("template", Required = Required.DisallowNull)]
    public string Template { get; set; } = null!;

    /// <summary>
    /// Print Settings for page layout
    /// </summary>
    /// <example>
    /// "layout": {
    ///     "type": "Default",
    ///     "margins": {
    ///         "top": 50,
    ///         "right": 25,
    ///         "bottom": 50,
    ///         "left": 25
    ///     }
    /// }
    /// </example>
    [JsonProperty("layout", Required = Required.DisallowNull)]
    public IPageLayoutSpec Layout { get; set; } = null!;
}
