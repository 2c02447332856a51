/*
 * Picks an OverflowBehaviour for a form action from its display type: Framework gives Hide,
 * Favourite gives Wrap and More gives Shrink. Values that are not a display type get Shrink, while
 * an undefined enum value throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.App.Views.Records.Converters
{
    public class DisplayTypeToOverflowBehaviourConverter : IValueConverter
    {
        private static DisplayTypeToOverflowBehaviourConverter s_default;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FormActionDisplayType displayType)
                switch (displayType)
                {
                    case FormActionDisplayType.Framework: return OverflowBehaviour.Hide;
                    case FormActionDisplayType.Favourite: return OverflowBehaviour.Wrap;
                    case FormActionDisplayType.More: return OverflowBehaviour.Shrink;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

            // Null or a value of another type lands here and gets Shrink, the same as More. The
            // style converters differ here, because they fall back to Favourite.
            return OverflowBehaviour.Shrink;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();

        /// <summary>
        /// The instance is built on first access and then shared, since the converter keeps no
        /// state.
        /// </summary>
        public static DisplayTypeToOverflowBehaviourConverter Default =>
            s_default ?? (s_default = new DisplayTypeToOverflowBehaviourConverter());
    }
}
