/*
 * Describes one PDF attachment that a complete workflow lists and that is built from an HTML print
 * template. It gives the context the attachment is built for, its category and file name, the
 * template asset and the page layout. Newtonsoft reads it from the form JSON; Type is written as
 * its enum name, and Layout is typed by the IPageLayoutSpec interface.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

/// <summary>
/// Every key uses DisallowNull, so an explicit JSON null throws but an omitted key keeps the
/// default. Filename alone is declared nullable and has no null! initializer, so readers must allow
/// for a missing name. Template and Layout have the same keys and shape as in FormPrint.
/// </summary>
public class PdfFromHtmlFormAttachment : IFormAttachment
{
    /// <summary>
    /// Which context to generate the attachment for.
    /// Report: for the official report, this form attachment will get a 'reportDocumentId' context variable which can be used in templates.
    /// Timeline: for any other purpose, this form attachment will get a 'attachmentDocumentId' context variable which can be used in templates.
    /// </summary>
    /// <example>
    /// "type": "Report"/"Timeline"
    /// </example>
    [JsonProperty("type", Required = Required.DisallowNull)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FormAttachmentType Type { get; set; }

    /// <summary>
    /// Form Attachment category or tag
    /// </summary>
    /// <example>
    /// "category": "Incident-Narrative"
    /// </example>
    [JsonProperty("category", Required = Required.DisallowNull)]
    public string Category { get; set; } = null!;

    /// <summary>
    /// Form Attachment filename
    /// </summary>
    /// <example>
    /// "filename": "evidence-detail.pdf"
    /// </example>
    [JsonProperty("filename", Required = Required.DisallowNull)]
    public string? Filename { get; set; }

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
