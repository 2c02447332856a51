/*
 * Resolves a client's base address from options: on each call it fetches IOptions<TSettings> from
 * the given provider and applies the extractor delegate to the bound settings.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Pelravel.Responder.Infrastructure.Comms.Http
{
    public class OptionsBaseAddressConfig<TClient, TSettings> : IBaseAddressConfig
        where TSettings : class, new()
    {
        private readonly Func<TSettings, string> _extractor;
        public Type ClientType { get; } = typeof(TClient);

        public OptionsBaseAddressConfig(Func<TSettings, string> extractor)
        {
            _extractor = extractor;
        }

        public string GetBaseAddress(IServiceProvider serviceProvider)
        {
            var settings = GetSettings(serviceProvider);
            return _extractor(settings);
        }

        private TSettings GetSettings(IServiceProvider serviceProvider)
        {
            // GetRequiredService throws if IOptions<TSettings> is not registered in the provider.
            return serviceProvider.GetRequiredService<IOptions<TSettings>>().Value;
        }
    }
}
