using Pelravel.Responder.Infrastructure.Views.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    /// <summary>
    /// A markup extension which provides a theme-aware margin value.
    /// </summary>
    [MarkupExtensionReturnType(typeof(Thickness))]
    public class CobaltMarginExtension : MarkupExtension
    {
        #region Private
        private string _left;

        private string _top;

        private string _right;

        private string _bottom;

        private const string ZeroValue = "0";

        private const string SeparatorValue = ",";

        private static readonly Dictionary<string, Thickness> s_margins = new Dictionary<string, Thickness>();

        private static double ConvertToValue(string abbreviation)
        {
            // Ignore bad entries
            if (string.IsNullOrWhiteSpace(abbreviation))
            {
                return 0.0;
            }

            bool needsInverting = false;

            if (double.TryParse(abbreviation, out double explicitValue))
            {
                return explicitValue;
            }
            else if (abbreviation.StartsWith("-"))
            {
                abbreviation = abbreviation.Substring(1);
                needsInverting = true;
            }

            // Pull the spacing value from the theme.
            if (ResourceHelper.TryFindResourceValue($"pelravel-ui-spacing-{abbreviation}", out double value))
            {
                return needsInverting ? -1 * value : value;
            }

            return 0.0;
        }

        private string CreateLookupValue()
        {
            return $"{ValueToLookupString(_left)}{SeparatorValue}{ValueToLookupString(_top)}{SeparatorValue}{ValueToLookupString(_right)}{SeparatorValue}{ValueToLookupString(_bottom)}";
        }

        private static string ValueToLookupString(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? ZeroValue : value;
        }
        #endregion

        #region Public
        /// <summary>
        /// Initializes a new instance of the <see cref="CobaltMarginExtension"/> class.
        /// </summary>
        public CobaltMarginExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CobaltMarginExtension"/> class.
        /// </summary>
        /// <param name="left">The left spacing name from the theme.</param>
        /// <param name="top">The top spacing name from the theme.</param>
        /// <param name="right">The right spacing name from the theme.</param>
        /// <param name="bottom">The bottom spacing name from the theme.</param>
        public CobaltMarginExtension(string left, string top, string right, string bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        /// Gets or sets the left spacing name from the theme.
        /// </summary>
        [ConstructorArgument("left")]
        public string Left
        {
            get => _left;
            set => _left = value;
        }

        /// <summary>
        /// Gets or sets the top spacing name from the theme.
        /// </summary>
        [ConstructorArgument("top")]
        public string Top
        {
            get => _top;
            set => _top = value;
        }

        /// <summary>
        /// Gets or sets the right spacing name from the theme.
        /// </summary>
        [ConstructorArgument("right")]
        public string Right
        {
            get => _right;
            set => _right = value;
        }

        /// <summary>
        /// Gets or sets the bottom spacing name from the theme.
        /// </summary>
        [ConstructorArgument("bottom")]
        public string Bottom
        {
            get => _bottom;
            set => _bottom = value;
        }

        /// <inheritdoc/>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var lookupValue = CreateLookupValue();

            if (!s_margins.ContainsKey(lookupValue))
            {
                var left = ConvertToValue(_left);
                var top = ConvertToValue(_top);
                var right = ConvertToValue(_right);
                var bottom = ConvertToValue(_bottom);
                var newThickness = new Thickness(left, top, right, bottom);
                s_margins[lookupValue] = newThickness;
            }

            return s_margins[lookupValue];
        }
        #endregion
    }
}
