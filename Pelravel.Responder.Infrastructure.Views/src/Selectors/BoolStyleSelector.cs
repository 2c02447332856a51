/*
 * Picks one of two styles for an item using the bool that GetPropertyValue yields for the
 * configured property name, so one selector set in XAML can switch item styles on a flag of the
 * item.
 */
namespace Pelravel.Responder.Infrastructure.Views.Selectors
{
    using System.Windows;
    using System.Windows.Controls;
    using Pelravel.Responder.Infrastructure.Util.Extensions;

    /// <summary>
    /// Based on https://stackoverflow.com/a/3146353.
    /// </summary>
    public class BoolStyleSelector : StyleSelector
    {
        /// <summary>
        ///     Property exposing the style property name to compare against to the item.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        ///     Property exposing the expected value used to select the resulting StyleForTrue object.
        /// </summary>
        public Style StyleForTrue { get; set; }

        /// <summary>
        ///     Property exposing the expected value used to select the resulting StyleForFalse object.
        /// </summary>
        public Style StyleForFalse { get; set; }

        /// <inheritdoc />
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // True returns StyleForTrue and false returns StyleForFalse; either style may be null,
            // and null is then returned as the style.
            return item.GetPropertyValue<bool>(this.PropertyName) ? this.StyleForTrue : this.StyleForFalse;
        }
    }
}
