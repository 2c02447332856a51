/*
 * Holds the snapshot of one update check: availability, start and end times, and any error, with
 * setters private to the class. The static factories build each kind of status and stamp
 * CheckEndTime with DateTime.Now at creation, so the span from CheckStartTime covers the check
 * when the caller captured the start first. ToString feeds the update service's log messages.
 */
using System;
using Windows.ApplicationModel;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Update
{
    public class UpdateStatus : IUpdateStatus
    {
        public UpdateAvailability Availability { get; private set; }

        public DateTime? CheckStartTime { get; private set; }

        public DateTime? CheckEndTime { get; private set; }

        public Exception Error { get; private set; }
        public bool HasError => Error != null;

        public bool IsOffline => Availability == UpdateAvailability.Offline;
        /// <summary>
        /// FakeUpdate counts as an update, just like Optional and Required. Offline, NoUpdates,
        /// NotUpdatable, Error and NotChecked all give false.
        /// </summary>
        public bool UpdateAvailable =>
            Availability == UpdateAvailability.OptionalUpdate
            || Availability == UpdateAvailability.RequiredUpdate
            || Availability == UpdateAvailability.FakeUpdate;

        /// <summary>
        /// Has no times and no error, and is used as the initial state before any check.
        /// </summary>
        public static UpdateStatus CreateUnknown() => new UpdateStatus { Availability = UpdateAvailability.NotChecked };

        public static UpdateStatus CreateOffline(DateTime checkStart) => new UpdateStatus
        {
            Availability = UpdateAvailability.Offline,
            CheckStartTime = checkStart,
            CheckEndTime = DateTime.Now
        };

        public static UpdateStatus CreateNotUpdatable(DateTime checkStart) => new UpdateStatus
        {
            Availability = UpdateAvailability.NotUpdatable,
            CheckStartTime = checkStart,
            CheckEndTime = DateTime.Now
        };

        public static UpdateStatus CreateFakeUpdate(DateTime checkStart) => new UpdateStatus
        {
            Availability = UpdateAvailability.FakeUpdate,
            CheckStartTime = checkStart,
            CheckEndTime = DateTime.Now
        };

        /// <summary>
        /// Error is copied from ExtendedError, so a Windows Error result gives Availability Error
        /// with HasError true.
        /// </summary>
        public static UpdateStatus Create(DateTime checkStart, PackageUpdateAvailabilityResult result) =>
            new UpdateStatus
            {
                Availability = ToUpdateAvailability(result.Availability),
                CheckStartTime = checkStart,
                CheckEndTime = DateTime.Now,
                Error = result.ExtendedError,
            };

        public static UpdateStatus Create(DateTime checkStart, Exception exception) => new UpdateStatus
        {
            Availability = UpdateAvailability.Error,
            CheckStartTime = checkStart,
            CheckEndTime = DateTime.Now,
            Error = exception
        };

        /// <summary>
        /// Maps Required to RequiredUpdate, Available to OptionalUpdate, and NoUpdates and Error
        /// one to one. Any other value becomes NotChecked, so UpdateAvailable is false for it.
        /// </summary>
        private static UpdateAvailability ToUpdateAvailability(PackageUpdateAvailability windowsAvailability)
        {
            return windowsAvailability switch
            {
                PackageUpdateAvailability.Required => UpdateAvailability.RequiredUpdate,
                PackageUpdateAvailability.Error => UpdateAvailability.Error,
                PackageUpdateAvailability.NoUpdates => UpdateAvailability.NoUpdates,
                PackageUpdateAvailability.Available => UpdateAvailability.OptionalUpdate,
                _ => UpdateAvailability.NotChecked
            };
        }

        public override string ToString() =>
            $"Availability: {Availability}, CheckStartTime: {CheckStartTime}, CheckEndTime: {CheckEndTime}, Error: {Error}";
    }
}
