/*
 * Checks each text value of a field for letter case, length and pattern, in that order, and
 * reports the first failure found. Subclasses supply the values, and the shared type spec supplies
 * the rules. The spec's custom pattern error and its translations are turned into a localised
 * label once, at construction. IsValidForType stops at the first value that fails, and null values
 * always pass.
 */
using System.Text.RegularExpressions;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public abstract class BaseTextValidator<TField> : BaseFieldTypeValidator<TField> where TField : IInternalField
{
	private readonly ISharedTextFieldTypeSpec _typeSpec;

	protected BaseTextValidator(ICultureService cultureService, ISharedTextFieldTypeSpec typeSpec) : base(cultureService)
	{
		_typeSpec = typeSpec;
		// ToDictionary throws if two translations share a locale, so duplicate locales in the spec
		// stop the validator from being built.
		var dictionary = _typeSpec.PatternErrorTranslations.ToNonNull().ToDictionary(x => x.Locale, y => y.Value);
		_patternErrorLabel = new LocalisedLabel(_typeSpec.PatternError, dictionary, CultureService);
	}

	protected abstract IEnumerable<string?> GetValues(TField field);

	private readonly LocalisedLabel _patternErrorLabel;

	protected override bool IsValidForType(TField field, IFormUpdateContext context, out IDynamicLabel? errorMessage)
	{
		foreach (var value in GetValues(field))
		{
			// The null-forgiving mark has no effect here, because IsValidString accepts null and
			// lets it pass.
			if(!IsValidString(value!, out errorMessage))
				return false;
		}
		errorMessage = null;
		return true;
	}

	/// <summary>
	/// A subclass may override this and still call IsValidResultsForString to apply the standard
	/// checks.
	/// </summary>
	protected virtual bool IsValidString(string? value, out IDynamicLabel? errorMessage)
    {
        if (value== null)
        {
            errorMessage= null;
            return true;
        }

        return IsValidResultsForString(value, out errorMessage);
    }

    protected bool IsValidResultsForString(string value, out IDynamicLabel? errorMessage)
    {
        if (!IsCaseValid(value, out errorMessage))
            return false;
        if (!IsLengthValid(value, out errorMessage))
            return false;
        if (!IsPatternValid(value, out errorMessage))
            return false;
        errorMessage = null;
        return true;
    }

    private bool IsLengthValid(string value, out IDynamicLabel? errorMessage)
    {
        var min = _typeSpec.MinLength;
        var max = _typeSpec.MaxLength;
        var length = value.Length;

        errorMessage = null;
        // With both limits set and equal, a wrong length gets the exact-length message: min = max
        // = 5 with length 3 reports an exact length. Otherwise limits of 2 to 10 with length 12
        // report the min-max message. A string that passes here also passes the one-sided checks
        // below.
        if (min.HasValue && max.HasValue)
        {
            if (min == max && (length < min || length > max))
            {
                errorMessage = new LocaleAwareResource(CultureService,
                    () => string.Format(Resources.DataModel_InvalidText_ExactLength, min, max));
                return false;
            }
            
            if (length < min || length > max)
            {
                errorMessage = new LocaleAwareResource(CultureService,
                    () => string.Format(Resources.DataModel_InvalidText_MinMaxLength, min, max));
                return false;
            }
        }

        // A comparison with an unset limit is false, so these checks can only fail when just one
        // limit is given.
        if (min is not null && length < min)
        {
            errorMessage = new LocaleAwareResource(CultureService,
                () => string.Format(Resources.DataModel_InvalidText_MinLength, min));
            return false;
        }

        if (max is not null && length > max)
        {
            errorMessage = new LocaleAwareResource(CultureService,
                () => string.Format(Resources.DataModel_InvalidText_MaxLength, max));
            return false;
        }
        
        return true;
    }

    private bool IsCaseValid(string value, out IDynamicLabel? errorMessage)
    {
        errorMessage = null;
        if (_typeSpec.Case == TextFieldTypeCase.Upper)
        {
            // Only lower-case letters fail, so digits, punctuation and uncased letters pass, and
            // 'AB-1' is valid for Upper.
            var valid = value.All(x => !char.IsLower(x));
            if (!valid)
            {
                errorMessage = new LocaleAwareResource(CultureService,
                    () => Resources.DataModel_InvalidText_Upper);
            }

            return valid;
        }

        if (_typeSpec.Case == TextFieldTypeCase.Lower)
        {
            var valid = value.All(x => !char.IsUpper(x));
            if (!valid)
            {
                errorMessage = new LocaleAwareResource(CultureService,
                    () => Resources.DataModel_InvalidText_Lower);
            }

            return valid;
        }
        return true;
    }

    private bool IsPatternValid(string value, out IDynamicLabel? errorMessage)
    {
        // A blank pattern turns the check off. Regex.IsMatch looks for a match anywhere in the
        // string, so the pattern '\d' accepts 'a1' unless the pattern itself is anchored.
        if (string.IsNullOrWhiteSpace(_typeSpec.Pattern) || Regex.IsMatch(value, _typeSpec.Pattern))
        {
            errorMessage = null;
            return true;
        }

        // The configured pattern error, with its translations, replaces the generic message only
        // when it is non-empty.
        if (!string.IsNullOrEmpty(_typeSpec.PatternError))
        {
            errorMessage = _patternErrorLabel;
        }
        else
        {
            errorMessage = new LocaleAwareResource(CultureService,
                () => Resources.DataModel_InvalidText_Pattern);
        }
        return false;
    }
}
