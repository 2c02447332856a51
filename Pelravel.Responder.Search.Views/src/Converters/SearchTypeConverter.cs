/*
 * Picks one of several objects set on the converter for a search-kind enum value, for WPF
 * bindings. Convert checks whether the bound value is a SearchType, MasterEntity or
 * SearchResultType and returns the matching property. Any other value, or an unmapped enum member,
 * gives null.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelravel.Responder.Search.Views.Converters
{
    public class SearchTypeConverter : IValueConverter
    {
        /// <summary>
        /// Each property holds the object returned for its kind; if one is left unset, Convert
        /// returns null for that kind.
        /// </summary>
        public object Person { get; set; }
        public object Vehicle { get; set; }
        public object Property { get; set; }
        public object Organization { get; set; }
        public object Mobile { get; set; }
        public object Boat { get; set; }
        public object Gun { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The enums reach different properties: MasterEntity maps only Person and Vehicle,
            // Mobile comes only from SearchType.MobileNumbers, and Boat and Gun come only from
            // SearchResultType.
            if (value is SearchType searchType)
                return searchType switch
                {
                    SearchType.Person => Person,
                    SearchType.Vehicle => Vehicle,
                    SearchType.Organization => Organization,
                    SearchType.Property => Property,
                    SearchType.MobileNumbers => Mobile,
                    _ => null
                };

            else if (value is MasterEntity masterEntity)
                return masterEntity switch
                {
                    MasterEntity.Person => Person,
                    MasterEntity.Vehicle => Vehicle,
                    _ => null
                };

            else if (value is SearchResultType searchResultType)
                return searchResultType switch
                {
                    SearchResultType.Person => Person,
                    SearchResultType.Vehicle => Vehicle,
                    SearchResultType.Organization => Organization,
                    SearchResultType.Property => Property,
                    SearchResultType.Boat => Boat,
                    SearchResultType.Gun => Gun,
                    _ => null
                };

            // Reached when value is null or of any other type.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works one way only, so a binding that writes back throws.
            throw new NotSupportedException();
        }
    }
}
