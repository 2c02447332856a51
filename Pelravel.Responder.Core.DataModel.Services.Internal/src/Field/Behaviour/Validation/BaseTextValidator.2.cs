/*
 * Validates the strings that a text-style field yields against the case, length and pattern rules
 * of a shared text type spec. Subclasses supply the strings through GetValues, and each string is
 * checked in turn. The first failing string ends validation and returns its message. A null string
 * counts as valid. Other strings go through case, then length, then pattern, so only the first
 * broken rule is reported. The custom pattern error label is built once in the constructor from
 * the spec's text and its per-locale translations.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Resources = Pelravel.Responder.Core.DataModel.Services.Properties.Resources;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public abstract class BaseTextValidator<TField> : BaseFieldTypeValidator<TField>
    where TField : IInternalField
{
    private readonly ISharedTextFieldTypeSpec _typeSpec;
    private readonly LocalisedLabel _patternErrorLabel;

    protected BaseTextValidator(ICultureService cultureService, ISharedTextFieldTypeSpec typeSpec)
        : base(cultureService)
    {
        _typeSpec = typeSpec;
        // Translations are keyed by their Locale, so two entries with the same locale make
        // ToDictionary throw during construction.
        _patternErrorLabel = new LocalisedLabel(
            _typeSpec.PatternError,
            _typeSpec.PatternErrorTranslations.ToNonNull().ToDictionary(x => x.Locale, y => y.Value),
            CultureService);
    }

    protected override bool IsValidForType(TField field, IFormUpdateContext context, out IDynamicLabel errorMessage)
    {
        // An empty sequence of values passes.
        foreach (var value in GetValues(field))
        {
            if (!IsValidString(value, out errorMessage))
            {
                return false;
            }
        }

        errorMessage = null;
        return true;
    }

    protected abstract IEnumerable<string> GetValues(TField field);

    protected virtual bool IsValidString(string value, out IDynamicLabel errorMessage)
    {
        if (value == null)
        {
            errorMessage = null;
            return true;
        }

        return IsValidResultsForString(value, out errorMessage);
    }

    protected bool IsValidResultsForString(string value, out IDynamicLabel errorMessage)
    {
        if (!IsCaseValid(value, out errorMessage))
        {
            return false;
        }
            
        if (!IsLengthValid(value, out errorMessage))
        {
            return false;
        }

        if (!IsPatternValid(value, out errorMessage))
        {
            return false;
        }

        errorMessage = null;
        return true;
    }

    private bool IsLengthValid(string value, out IDynamicLabel errorMessage)
    {
        var minLength = _typeSpec.MinLength;
        var maxLength = _typeSpec.MaxLength;
        var valueLength = value.Length;
        errorMessage = null;

        // Equal bounds are treated as a required exact length. For example, min and max of 5 with
        // a 4-character value gives the exact-length message rather than the range one. Length is
        // string.Length, which counts UTF-16 code units.
        if (minLength.HasValue && maxLength.HasValue && minLength == maxLength && valueLength != maxLength)
        {
            errorMessage = new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidText_ExactLength, minLength, maxLength));
            return false;
        }

        // When both bounds are set and they differ, one message quotes both, e.g. a 2 to 10 limit
        // with a length of 12.
        if (minLength.HasValue && maxLength.HasValue && (valueLength < minLength || valueLength > maxLength))
        {
            errorMessage = new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidText_MinMaxLength, minLength, maxLength));
            return false;
        }

        // By this point a failure is only possible when a single bound is set, so each message
        // quotes just its own limit.
        if (minLength.HasValue && valueLength < minLength)
        {
            errorMessage = new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidText_MinLength, minLength));

            return false;
        }

        if (maxLength.HasValue && valueLength > maxLength)
        {
            errorMessage = new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidText_MaxLength, maxLength));
            return false;
        }

        return true;
    }

    private bool IsCaseValid(string value, out IDynamicLabel errorMessage)
    {
        errorMessage = null;
        switch (_typeSpec.Case)
        {
            case TextFieldTypeCase.Upper:
                // Upper rejects only lowercase letters, so digits, spaces and punctuation pass:
                // "AB-1" is valid and "Ab" is not. Lower is the mirror image, and any other Case
                // value accepts every string.
                var isUpperCase = value.All(x => !char.IsLower(x));
                if (!isUpperCase)
                {
                    errorMessage = new LocaleAwareResource(CultureService, () => Resources.DataModel_InvalidText_Upper);
                }

                return isUpperCase;
            case TextFieldTypeCase.Lower:
                var isLowerCase = value.All(x => !char.IsUpper(x));
                if (!isLowerCase)
                {
                    errorMessage = new LocaleAwareResource(CultureService, () => Resources.DataModel_InvalidText_Lower);
                }

                return isLowerCase;
        }

        return true;
    }

    private bool IsPatternValid(string value, out IDynamicLabel errorMessage)
    {
        // A blank pattern turns the check off. Regex.IsMatch succeeds on a match anywhere in the
        // value unless the pattern itself is anchored, e.g. "[0-9]" accepts "a1b".
        if (string.IsNullOrWhiteSpace(_typeSpec.Pattern) || Regex.IsMatch(value, _typeSpec.Pattern))
        {
            errorMessage = null;
            return true;
        }

        // The spec's own pattern error, with its translations, is preferred. An empty one falls
        // back to the generic pattern message.
        if (!string.IsNullOrEmpty(_typeSpec.PatternError))
        {
            errorMessage = _patternErrorLabel;
        }
        else
        {
            errorMessage = new LocaleAwareResource(CultureService, () => Resources.DataModel_InvalidText_Pattern);
        }

        return false;
    }
}
