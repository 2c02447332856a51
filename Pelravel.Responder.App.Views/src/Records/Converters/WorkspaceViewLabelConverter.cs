using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.App.ViewModels.Records.Workspace;

namespace Pelravel.Responder.App.Views.Records.Converters
{
    public class WorkspaceViewLabelConverter : IValueConverter
    {
        /// <summary>
        /// Each label is set in markup. One left unset yields null for its view.
        /// </summary>
        public object TodoLabel { get; set; }
        public object AllLabel { get; set; }
        public object UnknownLabel { get; set; }

        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            if (value is View viewValue)
            {
                return viewValue switch
                       {
                           View.Todo => TodoLabel,
                           View.All => AllLabel,
                           _ => UnknownLabel
                       };
            }

            return UnknownLabel;
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
