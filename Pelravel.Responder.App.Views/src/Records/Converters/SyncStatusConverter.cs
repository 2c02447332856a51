/*
 * Picks one of four objects, each assigned to a property in markup, according to a sync status. It
 * is one-way only: a null or non-status value shows the Synced object, and an undefined enum value
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Views.Records.Converters
{
    public class SyncStatusConverter : IValueConverter
    {
        /// <summary>
        /// Each property holds whatever is shown for that status. Unset ones are null, and null is
        /// what the binding receives.
        /// </summary>
        public object Syncing { get; set; }
        public object Pending { get; set; }
        public object Error { get; set; }
        public object Synced { get; set; }

        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // A status cast from an undefined number reaches the default arm and throws, unlike a
            // null input, which falls back to Synced below.
            if (value is SyncStatus status)
            {
                return status switch
                {
                    SyncStatus.Syncing => Syncing,
                    SyncStatus.Pending => Pending,
                    SyncStatus.Error => Error,
                    SyncStatus.Synced => Synced,
                    _ => throw new ArgumentOutOfRangeException()
                };
            }

            return Synced;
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
