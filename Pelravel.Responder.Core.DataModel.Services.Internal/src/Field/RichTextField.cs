/*
 * A rich-text field whose value keeps HTML, XAML and plain text together. HTML is what is loaded
 * from and saved to JSON, and XAML and plain text are derived from it on load. When an edit leaves
 * the HTML empty, it is rebuilt from the XAML before saving. Edits that change something raise
 * Edited, which the narrative metadata uses to stamp its update time.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.Util.RichText.Model;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Newtonsoft.Json.Linq;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class RichTextField : BaseSimpleBoundPrimitiveField<RichTextValue, IRichTextFieldTypeSpec, ISimplePrimitiveBinding>, IRichTextField
    {
        public event InternalUpdateEvent<IFormUpdateContext> Edited;

        public RichTextField(
            IFieldContext context,
            IRichTextFieldConfig fieldConfig
        ) : base(
            context.LoggerFactory.CreateLogger<RichTextField>(),
            context,
            fieldConfig,
            Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.DataType.RichText
        ) { }

        protected override RichTextValue GetDefaultValue()
        {
            return null;
        }

        protected override string ToDisplayString(RichTextValue value)
        {
            // The display string is the raw HTML; a null value gives null.
            return value?.Html;
        }

        protected override bool CalculateIsPopulated()
        {
            return Value != null && Value.IsPopulated();
        }

        public override bool ContainsText(string textFilter)
        {
            // Only the plain-text form is searched, with string.Contains, which is ordinal and
            // case-sensitive; the result is false when there is no value or no plain text.
            return Value?.PlainText?.Contains(textFilter) ?? false;
        }

        protected override RichTextValue GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
        {
            var html = LoadString(root, binding.FieldPath);

            //if the html is the same, keep the xaml and plain text too
            if (Equals(Value?.Html, html))
            {
                return Value;
            }

            // Otherwise the HTML is parsed once into a document, and both XAML and plain text are
            // derived from that same document.
            var document = FieldContext.RichTextFieldValueConverter.ConvertHtmlToResponderDocument(html);
            var xaml = FieldContext.RichTextFieldValueConverter.ConvertResponderDocumentToXaml(document);
            var plainText = FieldContext.RichTextFieldValueConverter.ConvertDocumentToPlainText(document);
            return RichTextValue.FromHtml(html, xaml, plainText);
        }

        public override void PrepareSaveValue(IFormUpdateContext context)
        {
            // Runs after the update completes, so the HTML is rebuilt from the final XAML of that
            // update.
            context.RunActionPostUpdate(EnsureValidHtml);
        }

        protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
        {
            // Repeated here so a save reached without PrepareSaveValue still writes rebuilt HTML
            // rather than an empty string.
            EnsureValidHtml();
            SaveString(root, binding.FieldPath, Value?.Html);
        }

        protected override void OnEdited(IFormUpdateContext context)
        {
            // An edit that left the value unchanged raises nothing.
            if (context.HasChanges)
            {
                context.FireEvent(Edited);
            }
        }

        private void EnsureValidHtml()
        {
            // An empty HTML string on a value marks content held only as XAML; the same value
            // object is filled in with HTML and plain text, and a null value is skipped.
            if (Value is RichTextValue edited && string.IsNullOrEmpty(edited.Html))
            {
                // Perform conversion chain: XAML -> ResponderDocument -> HTML
                var document = FieldContext.RichTextFieldValueConverter.ConvertXamlToResponderDocument(Value.Xaml);

                // Build the new HTML
                edited.Html = FieldContext.RichTextFieldValueConverter.ConvertResponderDocumentToHtml(document);
                edited.PlainText = FieldContext.RichTextFieldValueConverter.ConvertDocumentToPlainText(document);
            }
        }
    }
}
