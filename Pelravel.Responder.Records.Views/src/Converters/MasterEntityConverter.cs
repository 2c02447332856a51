/*
 * Picks one of five objects set in markup according to a master entity kind. It is one-way only.
 * Null or non-entity input gets the Null object, and an undefined enum value throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Records.Views.Converters
{
    public class MasterEntityConverter : IValueConverter
    {
        /// <summary>
        /// Returned when there is no entity value at all, such as when the binding source is null
        /// or holds another type.
        /// </summary>
        public object Null { get; set; }
        public object Person { get; set; }
        public object Vehicle { get; set; }
        public object Organization { get; set; }
        public object Incident { get; set; }

        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // Each of the four defined kinds has its own object. A number cast to the enum outside
            // those four throws rather than reaching Null.
            if (value is MasterEntity entity)
            {
                return entity switch
                {
                    MasterEntity.Person => Person,
                    MasterEntity.Vehicle => Vehicle,
                    MasterEntity.Organization => Organization,
                    MasterEntity.Incident => Incident,
                    _ => throw new ArgumentOutOfRangeException()
                };
            }

            return Null;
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
