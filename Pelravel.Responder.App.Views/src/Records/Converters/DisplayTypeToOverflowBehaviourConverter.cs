/*
 * Picks an OverflowBehaviour for a form action from its display type: Primary gives Always,
 * Secondary gives Primary and Overflow gives Secondary. Values that are not a display type get
 * Secondary, while an undefined enum value throws.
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
                    case FormActionDisplayType.Primary: return OverflowBehaviour.Always;
                    case FormActionDisplayType.Secondary: return OverflowBehaviour.Primary;
                    case FormActionDisplayType.Overflow: return OverflowBehaviour.Secondary;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

            // Null or a value of another type lands here and gets Secondary, the same as Overflow. The
            // style converters differ here, because they fall back to the Secondary display type.
            return OverflowBehaviour.Secondary;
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
