/*
 * Holds the actions shown on the map in an observable collection. HasActions is announced again
 * after every change to the collection, so bindings to it stay current. Destroy detaches the
 * handler before clearing the collection, so the clear raises no HasActions notification.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.Actions;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Actions
{
    public class MapActionController : BaseChildController, IMapActionControllerInternal
    {
        public MapActionController(
            ILogger<MapActionController> logger,
            IUiContext uiContext) : base(logger, uiContext)
        {
            Actions = new ObservableCollection<MapActionViewModel>();

            Actions.CollectionChanged += ActionsOnCollectionChanged;
        }

        public ObservableCollection<MapActionViewModel> Actions { get; }
        
        /// <summary>
        /// Computed on each read with no backing field, which is why the collection handler raises
        /// the change notification for it.
        /// </summary>
        public bool HasActions => Actions.Count > 0;

        private void ActionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HasActions));
        }
        
        public override void Destroy()
        {
            base.Destroy();
            Actions.CollectionChanged -= ActionsOnCollectionChanged;
            Actions.Clear();
        }
    }
}
