/*
 * A region that holds several view models at once in a mutable collection.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    public interface IMultiRegion : IRegion
    {
        ICollection<IViewModel> ViewModels { get; }
    }
}
