/*
 * Turns any of three entity-kind enums (SearchType, MasterEntity or SearchResultType) into one of
 * seven display objects held in the properties. One converter instance can therefore serve
 * bindings whose sources use different enums. The three type checks are mutually exclusive, so at
 * most one branch runs and their order does not change the result. Anything unmapped, undefined or
 * of another type yields null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.App.Views.Search.Converters;

/// <summary>
/// Search type converter.
/// </summary>
[SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
public class SearchTypeConverter : IValueConverter
{
    /// <summary>
    /// Gets or sets the Person setting.
    /// </summary>
    public object Person { get; set; }

    /// <summary>
    /// Gets or sets the Vehicle setting.
    /// </summary>
    public object Vehicle { get; set; }

    /// <summary>
    /// Gets or sets the Property setting.
    /// </summary>
    public object Property { get; set; }

    /// <summary>
    /// Gets or sets the Organization setting.
    /// </summary>
    public object Organization { get; set; }

    /// <summary>
    /// Gets or sets the Mobile setting.
    /// </summary>
    public object Mobile { get; set; }

    /// <summary>
    /// Gets or sets the Boat setting.
    /// </summary>
    public object Boat { get; set; }

    /// <summary>
    /// Gets or sets the Gun setting.
    /// </summary>
    public object Gun { get; set; }

    /// <summary>
    /// Converts a search type, master entity or search result type to a value.
    /// </summary>
    /// <param name="value">The value produced by the binding source.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // SearchType covers five kinds and has no Boat or Gun entry, so those two outputs are
        // never reached through this branch.
        if (value is SearchType enumValue)
        {
            return enumValue switch
            {
                SearchType.Person => Person,
                SearchType.Vehicle => Vehicle,
                SearchType.Property => Property,
                SearchType.Organization => Organization,
                SearchType.Mobile => Mobile,
                _ => null,
            };
        }

        // MasterEntity maps only Person and Vehicle; every other member returns null.
        if (value is MasterEntity me)
        {
            return me switch
            {
                MasterEntity.Person => Person,
                MasterEntity.Vehicle => Vehicle,
                _ => null,
            };
        }

        // SearchResultType is the only source that can yield Boat or Gun. For example,
        // SearchResultType.Gun returns whatever the Gun property holds, or null if it was never
        // set. Other returns null just like an undefined value.
        if (value is SearchResultType srt)
        {
            return srt switch
            {
                SearchResultType.Boat => Boat,
                SearchResultType.Gun => Gun,
                SearchResultType.Organization => Organization,
                SearchResultType.Person => Person,
                SearchResultType.Property => Property,
                SearchResultType.Vehicle => Vehicle,
                SearchResultType.Other => null,
                _ => null,
            };
        }

        // Reached for null or any value of an unrelated type.
        return null;
    }

    /// <summary>
    /// Converts a value in the opposite direction.
    /// </summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="targetType">The type to convert to.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>Nothing</returns>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Writing back through a binding throws.
        throw new NotSupportedException();
    }
}
