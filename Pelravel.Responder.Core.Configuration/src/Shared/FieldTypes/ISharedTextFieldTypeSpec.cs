/*
 * Text rules shared by the text and suggesting-text specs: category, variant, optional pattern
 * with an error message and its translations, optional length bounds, and letter case. Only
 * PatternError and its translations have setters.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    public interface ISharedTextFieldTypeSpec
    {
        TextFieldTypeCategory Category { get; }
        TextFieldTypeVariant Variant { get; }
        string? Pattern { get; }
        string? PatternError { get; set; }
        ICollection<Translation> PatternErrorTranslations { get; set; }
        int? MinLength { get; }
        int? MaxLength { get; }
        TextFieldTypeCase Case { get; }
    }
}
