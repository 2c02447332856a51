/*
 * Copies a Windows package's names and version into plain strings, or stands for the case where
 * there is no package at all. The two static factories pick the form, and a null package falls
 * back to the empty one. The init-only properties are fixed once the object is built. ToString
 * renders each value on its own line.
 */
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using System;
using System.Text;
using Windows.ApplicationModel;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info
{
    /// <summary>
    /// Represents the <see cref="IPackageInfo"/> interface.
    /// </summary>
    public class PackageInfo : IPackageInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageInfo" /> class.
        /// </summary>
        public PackageInfo()
        {
            HasCurrentPackage = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageInfo"/> class.
        /// </summary>
        /// <param name="package">The package.</param>
        public PackageInfo(Windows.ApplicationModel.Package package)
        {
            HasCurrentPackage = true;
            DisplayName = package.DisplayName;
            Description = package.Description;

            // With a null Id, HasCurrentPackage is true and DisplayName and Description are set,
            // but Name, Fullname and Version stay null.
            if (package.Id == null)
            {
                return;
            }

            Name = package.Id.Name;
            Fullname = package.Id.FullName;
            Version = $"{ package.Id.Version.Major}.{ package.Id.Version.Minor}.{ package.Id.Version.Build}.{ package.Id.Version.Revision}";
        }

        #region Properties
        /// <inheritdoc />
        public bool HasCurrentPackage { get; init; }

        /// <inheritdoc />
        public string DisplayName { get; init; }

        /// <inheritdoc />
        public string Description { get; init; }

        /// <inheritdoc />
        public string Name { get; init; }

        /// <inheritdoc />
        public string Fullname { get; init; }

        /// <inheritdoc />
        public string Version { get; init; }
        #endregion

        #region Methods
        /// <summary>
        /// Returns an empty <see cref="PackageInfo"/>.
        /// </summary>
        public static PackageInfo NoPackage()
        {
            // The initializer assigns the same false that the parameterless constructor already
            // set.
            return new PackageInfo()
            {
                HasCurrentPackage = false
            };
        }


        /// <summary>
        /// Returns a <see cref="PackageInfo"/> from a given package.
        /// </summary>
        public static PackageInfo FromPackage(Windows.ApplicationModel.Package package)
        {
            return package != null ? new PackageInfo(package) : NoPackage();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            var builder = new StringBuilder();

            // Each entry is written as "Name: value", and a null value leaves nothing after the
            // colon.
            builder.AppendLine($"{nameof(DisplayName)}: {DisplayName}")
              .AppendLine($"{nameof(Description)}: {Description}")
              .AppendLine($"{nameof(Name)}: {Name}")
              .AppendLine($"{nameof(Fullname)}: {Fullname}")
              .AppendLine($"{nameof(Version)}: {Version}");

            return builder.ToString();
        }
        #endregion
    }
}
