/*
 * Extension helpers that answer common lookups against a spec root and derive list item specs. The
 * source label and form category lookups tolerate a null spec and return null. The search type
 * lookup throws when searches are missing or no input form matches. GetListItemFieldSpec builds a
 * record spec for one list item and calls ToItemRecordBinding for both of its bindings.
 */
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Configuration.Extensions;

public static class SpecExtensions
{
    public static string GetSearchResultSourceLabel
    (this ISpecRoot spec, SearchCategory category, string sourceName)
    {
        // Picks the first label in list order whose category and source both match; null when
        // spec, the label list or a match is missing.
        return spec?.SearchResultSourceLabels?
            .Where(x => x.Category == category && x.Source == sourceName)
            .Select(x => x.Label)
            .FirstOrDefault();
    }

    public static SearchType GetSearchTypeFromFormName(this ISpecRoot spec, string inputFormName)
    {
        if (spec.Searches == null)
        {
            throw new ResponderException("No searches defined in spec");
        }

        // Names are compared with string ==, which is ordinal and case-sensitive, in this order,
        // and the first match wins; a null name matches the first null form name met.
        if (inputFormName == spec.Searches.Vehicle.ManualSearchInputForm)
        {
            return SearchType.Vehicle;
        }

        if (inputFormName == spec.Searches.Vehicle.BarcodeSearchInputForm)
        {
            return SearchType.Vehicle;
        }

        if (inputFormName == spec.Searches.Person.ManualSearchInputForm)
        {
            return SearchType.Person;
        }

        if (inputFormName == spec.Searches.Person.BarcodeSearchInputForm)
        {
            return SearchType.Person;
        }

        if (inputFormName == spec.Searches.Organization.ManualSearchInputForm)
        {
            return SearchType.Organization;
        }

        if (inputFormName == spec.Searches.Property.ManualSearchInputForm)
        {
            return SearchType.Property;
        }

        // Reached when the name equals none of the six form names checked above.
        throw new ArgumentOutOfRangeException();
    }

    public static IEnumerable<FormSpec> GetFormSpecByCategories(this ISpecRoot spec, params FormCategory[] category)
    {
        // Returns null, not an empty sequence, when spec or Forms is null; the filter runs lazily,
        // and a call with no categories yields nothing.
        return spec?.Forms?.Values
            .Where(x => category.Contains(x.Category));
    }

    public static IRecordBinding ToItemRecordBinding(this IListBinding listBinding)
    {
        // The list binding is never read: every call gives a new binding with RecordMetaPath "$",
        // and a null receiver works too.
        return new RecordBinding
        {
            RecordMetaPath = "$",
        };
    }

    public static IRecordFieldSpec GetListItemFieldSpec(this IListFieldSpec listFieldSpec)
    {
        // For a list named "injuries" the item is named "injuries_item". Only children that are
        // IFormFieldSpec are kept, in a new list of the same objects. Unset members such as
        // GroupingType and the summary keep their defaults.
        return new RecordFormFieldSpec
        {
            Name = listFieldSpec.Name + "_item",
            Label = listFieldSpec.ItemLabel,
            LabelTranslations = listFieldSpec.ItemLabelTranslations,
            FormFields = listFieldSpec.Fields.OfType<IFormFieldSpec>().ToList(),
            DataBinding = listFieldSpec.DataBinding.ToItemRecordBinding(),
            EntityBinding = listFieldSpec.EntityBinding.ToItemRecordBinding()
        };
    }

    /// <summary>
    /// Converts a collection of translations into a dictionary keyed by locale.
    /// </summary>
    /// <param name="translations">The translation collection.</param>
    /// <returns>A dictionary where the key is the locale and the value is the translated text.</returns>
    public static IDictionary<string, string> ToTranslationDictionary(this ICollection<Translation> translations)
    {
        // ToDictionary throws on a duplicate or null locale.
        return translations.ToNonNull().ToDictionary(x => x.Locale, y => y.Value);
    }
}
