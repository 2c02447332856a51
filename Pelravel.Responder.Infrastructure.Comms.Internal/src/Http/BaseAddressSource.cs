/*
 * Resolves per-client base addresses from the registered IBaseAddressConfig entries, keyed by each
 * config's ClientType. The constructor only builds lazy wrappers. A config's GetBaseAddress and
 * the ConvertAddress hook therefore first run when that client is looked up, separately for the
 * Uri form and the string form, and each result is then cached.
 */
using Pelravel.Responder.Infrastructure.Comms.Http;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http;

public class BaseAddressSource : IBaseAddressSource
{
    private readonly Dictionary<Type, Lazy<Uri>> _lazyUris;
    private readonly Dictionary<Type, Lazy<string>> _lazyStrings;

    public BaseAddressSource(IEnumerable<IBaseAddressConfig> configs, IServiceProvider serviceProvider)
    {
        var list = configs.ToList();
        // ToDictionary throws ArgumentException during construction if two configs share a
        // ClientType.
        _lazyUris = list.ToDictionary(ToType, ToLazyUri);
        _lazyStrings = list.ToDictionary(ToType, ToLazyString);
        return;

        string RawAddress(IBaseAddressConfig config)
        {
            return ConvertAddress(serviceProvider, config.GetBaseAddress(serviceProvider));
        }

        Uri ToUri(IBaseAddressConfig config)
        {
            // A malformed or relative address throws UriFormatException here, and the default Lazy
            // caches that exception and rethrows it on every later GetBaseAddress call for the
            // client.
            return new Uri(RawAddress(config));
        }

        Lazy<Uri> ToLazyUri(IBaseAddressConfig config)
        {
            return new Lazy<Uri>(() => ToUri(config));
        }

        Type ToType(IBaseAddressConfig config)
        {
            return config.ClientType;
        }

        Lazy<string> ToLazyString(IBaseAddressConfig config)
        {
            return new Lazy<string>(() => RawAddress(config));
        }
    }

    public Uri? GetBaseAddress<TClient>()
    {
        // A client type with no config yields null rather than throwing.
        var lazy = _lazyUris.GetValueOrDefault(typeof(TClient));

        return lazy?.Value;
    }

    public string? GetBaseAddressString<TClient>()
    {
        var lazy = _lazyStrings.GetValueOrDefault(typeof(TClient));

        return lazy?.Value;
    }

    /// <summary>
    /// Override point that is applied before both the Uri and the string form; the default returns
    /// the configured address unchanged.
    /// </summary>
    protected virtual string ConvertAddress(IServiceProvider serviceProvider, string address)
    {
        return address;
    }
}
