/*
 * Registry that maps format version strings to functions turning a stored wrapper into the current
 * type, filled in by a configuration callback at construction. Reads look up the wrapper's version
 * and run its function, and writes stamp the value with the current format. Each registration kind
 * builds on SetupRawUpgrade, optionally rewriting the JSON, deserializing as an older type, or
 * both.
 */
using Pelravel.Responder.Infrastructure.Storage.Repositories.Model;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade
{
    public class UpgradableWrapperConverter<T> : IUpgradeBuilder<T>
    {
        private readonly Dictionary<string, Func<UpgradableVersionedWrapper, T>> _loadConverters =
                new Dictionary<string, Func<UpgradableVersionedWrapper, T>>();

        public UpgradableWrapperConverter(Action<IUpgradeBuilder<T>> configuration)
        {
            Configure(configuration);
        }

        public string CurrentFormat { get; private set; }

        public void Configure(Action<IUpgradeBuilder<T>> configuration)
        {
            configuration(this);
        }

        public T FromStored(UpgradableVersionedWrapper wrapper)
        {
            // An unregistered version fails with a FormatException that lists the known keys. A
            // null Version throws ArgumentNullException from the dictionary itself.
            if (_loadConverters.TryGetValue(wrapper.Version, out var convert))
            {
                return convert(wrapper);
            }
            else
            {
                throw new FormatException($"Unexpected format version, expected {string.Join(", ", _loadConverters.Keys)}, found {wrapper.Version}");
            }
        }

        public UpgradableVersionedWrapper ToStored(T value)
        {
            return new UpgradableVersionedWrapper(value, CurrentFormat);
        }

        /// <summary>
        /// Sets the format that ToStored writes and registers the identity read for it, so freshly
        /// written data reads back without conversion.
        /// </summary>
        public void SetupCurrent(Version version)
        {
            CurrentFormat = version.ToString();
            SetupIdentityUpgrade(version);
        }

        public void SetupIdentityUpgrade(Version version)
        {
            SetupRawUpgrade(version, (wrapper) => wrapper.GetValue<T>());
        }

        public void SetupJsonUpgrade(Version version, Func<Newtonsoft.Json.Linq.JToken, Newtonsoft.Json.Linq.JToken> jsonConverter)
        {
            SetupRawUpgrade(version, (wrapper) =>
            {
                // The JSON conversion mutates the wrapper passed in, so after this call its token
                // is in the new shape.
                wrapper.ConvertJson(jsonConverter);
                return wrapper.GetValue<T>();
            });
        }

        public void SetupJsonUpgrade(Version version, Action<Newtonsoft.Json.Linq.JToken> jsonConverter)
        {
            SetupRawUpgrade(version, (wrapper) =>
            {
                wrapper.ConvertJson(jsonConverter);
                return wrapper.GetValue<T>();
            });
        }

        public void SetupObjectUpgrade<TOld>(Version version, Func<TOld, T> objectConverter)
        {
            SetupRawUpgrade(version, (wrapper) =>
            {
                // Example: after SetupObjectUpgrade<TOld>(new Version(1, 0), f), a wrapper
                // versioned "1.0" is deserialized as TOld and then mapped to T by f.
                TOld old = wrapper.GetValue<TOld>();
                return objectConverter(old);
            });
        }

        public void SetupCombinedUpgrade<TOld>(Version version, Func<Newtonsoft.Json.Linq.JToken, Newtonsoft.Json.Linq.JToken> jsonConverter, Func<TOld, T> objectConverter)
        {
            SetupRawUpgrade(version, (wrapper) =>
            {
                wrapper.ConvertJson(jsonConverter);
                TOld old = wrapper.GetValue<TOld>();
                return objectConverter(old);
            });
        }

        public void SetupCombinedUpgrade<TOld>(Version version, Action<Newtonsoft.Json.Linq.JToken> jsonConverter, Func<TOld, T> objectConverter)
        {
            SetupRawUpgrade(version, (wrapper) =>
            {
                wrapper.ConvertJson(jsonConverter);
                TOld old = wrapper.GetValue<TOld>();
                return objectConverter(old);
            });
        }

        private void SetupRawUpgrade(Version version, Func<UpgradableVersionedWrapper, T> upgrade)
        {
            _loadConverters[version.ToString()] = upgrade;
        }

        /// <summary>
        /// Only checks that SetupCurrent was called, since without it ToStored would write a null
        /// version.
        /// </summary>
        public void CompleteConfiguration()
        {
            if (CurrentFormat is null)
            {
                throw new InvalidOperationException($"Current format must be specified for storage upgrade for type {typeof(T)}");
            }
        }
    }
}
