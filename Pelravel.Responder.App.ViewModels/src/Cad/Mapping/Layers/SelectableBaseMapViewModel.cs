/*
 * Selectable list entry that pairs a base map's display label with the base map itself.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers
{
   public class SelectableBaseMapViewModel : SelectableViewModel<IBaseMapViewModel>
   {
      public SelectableBaseMapViewModel(string label, IBaseMapViewModel value) : base(label, value)
      { }
   }
}
