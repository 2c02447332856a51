/*
 * Holds the conversion shared by the display-type style converters. It normalises the bound value,
 * asks the subclass for a resource name, and then looks up the Style by that name. Subclasses only
 * supply the name mapping.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Records.Converters
{
    public abstract class BaseDisplayTypeToButtonStyleConverter : IValueConverter
    {
        protected abstract string GetResourceName(FormActionDisplayType displayType);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-enum value is treated as Secondary, so an unset binding still gets a
            // secondary style. For example, null becomes Secondary, which the plain converter maps
            // to DetailBarSecondaryButtonStyle.
            var type = value is FormActionDisplayType asType
                ? asType
                : FormActionDisplayType.Secondary;
            var name = GetResourceName(type);
            return FindDetailBarStyle(name);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();

        private static Style FindDetailBarStyle(string resourceName)
        {
            // A missing resource yields null rather than throwing, which leaves the button on its
            // default style.
            var found = ResourceHelper.TryFindResourceValue(resourceName, out Style style);
            return !found
                ? null
                : style;
        }
    }
}
