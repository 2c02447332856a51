using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

/// <summary>
/// Publicly accessible service, has the ability to navigate from one exposed region to any concrete class that inherits from <see cref="IViewModel"/>.
/// <para> Use <see cref="RegionCollection"/> to access the application's exposed regions.</para>
/// </summary>
public interface INavigationService
{
    /// <summary>
    /// All navigable regions.
    /// </summary>
    IRegionCollection RegionCollection { get; }

    /// <summary>
    /// Navigate the <see cref="IRegion"/> with given name to <typeparamref name="T"/>. 
    /// </summary>
    /// <typeparam name="T">Navigable viewmodel, derived from <see cref="IViewModel"/>.</typeparam>
    Task NavigateAsync<T>(string regionName) where T : IViewModel;

    /// <summary>
    /// Navigate the <see cref="IRegion"/> with given name to <typeparamref name="T"/>. 
    /// </summary>
    /// <typeparam name="T">Navigable viewmodel, derived from <see cref="IViewModel"/>.</typeparam>
    /// <param name="param">Navigation parameters given for retrieving context to do a specialized navigation request.</param>
    Task NavigateAsync<T>(string regionName, NavigationParameters param) where T : IViewModel;
}
