/*
 * Reads the calling thread's culture and logs it. SetUpCulture then makes that culture the
 * process-wide default, so threads that start afterwards use it too. Because GetCurrentCulture is
 * virtual, a subclass can choose a different culture to apply.
 */
using System.Globalization;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.System.Culture;
using System.Threading;

namespace Pelravel.Responder.Infrastructure.System.Internal.Culture
{
    public class CultureService : ICultureService
    {
        private readonly ILogger<CultureService> _logger;

        public event EventHandler? CultureChanged
        {
            add { }
            remove { }
        }

        public CultureService(ILogger<CultureService> logger)
        {
            _logger = logger;
        }

        public virtual CultureInfo GetCurrentCulture()
        {
            return Thread.CurrentThread.CurrentCulture;
        }

        public virtual string GetCurrentCultureName()
        {
            return Thread.CurrentThread.CurrentCulture.Name;
        }

        public void SetUpCulture()
        {
            // This goes through the virtual method, so an override decides which culture is
            // applied, while GetCurrentCultureName always reads the thread directly.
            var culture = GetCurrentCulture();

            _logger.LogInformation("Current culture: {currentCulture}", culture);

            // The default properties only cover threads that have not set their own culture. The
            // two assignments below set the calling thread explicitly, including its UI culture.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
