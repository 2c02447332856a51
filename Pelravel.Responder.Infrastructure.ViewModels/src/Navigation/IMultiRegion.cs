/*
 * A region that also exposes a mutable collection of its view models.
 */
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface IMultiRegion : IRegion
{
    ICollection<IViewModel> ViewModels { get; }
}
