/*
 * Query helpers over the configuration root: search result labels, search type from an input form
 * name, form filtering, translation maps and map package routing. Most use null-conditional
 * access, so a missing section gives null or false. The search type lookup throws when searches
 * are missing or no form matches.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Configuration.Extensions
{
    public static class SpecExtensions
    {
        /// <summary>
        /// Returns the label of the first entry whose category and source both match. Returns null
        /// when nothing matches or when the spec or its label list is null.
        /// </summary>
        public static string GetSearchResultSourceLabel(this ISpecRoot spec, SearchCategory category, string sourceName)
        {
            return spec?.SearchResultSourceLabels?.Where(x => x.Category == category && x.Source == sourceName).Select(x => x.Label).FirstOrDefault();
        }

        /// <summary>
        /// Compares the name with the manual input form of each search, and with the barcode form
        /// for vehicle and person, in that order. The first match decides the type, and a name that
        /// matches nothing throws ArgumentOutOfRangeException.
        /// </summary>
        public static SearchType GetSearchTypeFromFormName(this ISpecRoot spec, string inputFormName)
        {
            if (spec.Searches == null)
            {
                throw new ResponderException("No searches defined in spec");
            }
            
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
            
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the spec or its forms map is null.
        /// </summary>
        public static IEnumerable<FormSpec> GetForms(this ISpecRoot spec, System.Predicate<FormSpec> predicate)
        {
            return spec?.Forms?.Values.WherePredicate(predicate);
        }

        /// <summary>
        /// Ignores case, so "Arrest" and "ARREST" find the same form. The first match found wins.
        /// </summary>
        public static FormSpec GetFormByCcRmsName(this ISpecRoot spec, string ccRmsName)
        {
            return spec.GetForms(x => x.CcRmsName.Equals(ccRmsName, System.StringComparison.OrdinalIgnoreCase))?.FirstOrDefault();
        }

        public static IRecordBinding ToItemRecordBinding(this IListBinding listBinding)
        {
            return new RecordBinding()
            {
                RecordMetaPath = "$"
            };
        }

        /// <summary>
        /// Throws ArgumentException from ToDictionary when two translations share a locale.
        /// </summary>
        public static IDictionary<string, string> ToTranslationDictionary(this ICollection<Translation> translations)
        {
            return translations.ToNonNull().ToDictionary(x => x.Locale, y => y.Value);
        }

        /// <summary>
        /// Returns false, without throwing, when the spec, its GIS section, routing or source list
        /// is missing.
        /// </summary>
        public static bool HasMobileMapPackageRoutingSource(this ISpecRoot spec)
        {
            return spec?.Gis?.Routing?.Sources?.OfType<MobileMapPackageRoutingSource>().Any() ?? false;
        }
    }
}
