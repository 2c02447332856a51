/*
 * Keeps an observable list of graphic view models in step with a dictionary keyed by each item's
 * Id, and with a graphics layer on the map. The overridden insert, set, remove and clear hooks
 * keep the list and the dictionary aligned, so items can be found by Id as well as by position.
 * Initialize must run before items are removed, because removal also takes each item's graphic off
 * the layer.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers
{
    public class MapGraphicsLayerViewModel<TViewModel> : ObservableCollection<TViewModel>, IParameterizedViewModel<IMapContext, IMapGraphicsLayer>, IDestructible
        where TViewModel:IMapGraphicViewModel

    {
        /// <summary>
        /// Maps Id to item. If two items share an Id, the later one replaces the earlier here while
        /// both stay in the list.
        /// </summary>
        private readonly Dictionary<string, TViewModel> _lookup;

        public MapGraphicsLayerViewModel()
        {
            _lookup = new Dictionary<string, TViewModel>();
        }

        public void Initialize(IMapContext mapContext, string name)
        {
            // Creates a new named layer through the map's graphics layer controller and binds this
            // collection to it.
            Initialize(mapContext, mapContext.Controller.GraphicsLayerController.AddLayer(name));
        }

        public virtual void Initialize(IMapContext mapContext, IMapGraphicsLayer layer)
        {
            MapContext = mapContext;
            Layer = layer;
        }

        public IMapContext MapContext { get; private set; }
        public IMapGraphicsLayer Layer { get; private set; }
        public IReadOnlyCollection<string> Keys => _lookup.Keys;

        public TViewModel this[string id] => _lookup[id];

        public bool ContainsKey(string id)
        {
            return _lookup.ContainsKey(id);
        }

        public bool TryGetValue(string id, out TViewModel vm)
        {
            return _lookup.TryGetValue(id, out vm);
        }

        public void ClearAndDestroyItems()
        {
            // Copies the keys first, because each removal edits the dictionary that would
            // otherwise be enumerated.
            Keys.ToList().ForEach(RemoveAndDestroy);
        }

        protected override void ClearItems()
        {
            // Clear() therefore destroys every item and removes its graphic, rather than only
            // emptying the list.
            ClearAndDestroyItems();
        }

        protected override void InsertItem(int index, TViewModel item)
        {
            // A null item is skipped, so Add(null) leaves both the count and the lookup unchanged.
            if (item != null)
            {
                _lookup[item.Id] = item;
                base.InsertItem(index, item);
            }
        }

        public void RemoveAndDestroy(string id)
        {
            if (Remove(id, out var vm))
            {
                vm.Destroy();
            }
        }

        public bool Remove(string id, out TViewModel vm)
        {
            if (_lookup.TryGetValue(id, out vm))
            {
                // Removing through the collection reaches RemoveItem, which also clears the lookup
                // entry and the layer graphic.
                Remove(vm);
                return true;
            }

            vm = default;
            return false;
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            _lookup.Remove(item.Id);
            Layer.RemoveGraphic(item.Graphic);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, TViewModel item)
        {
            if (item != null)
            {
                var oldItem = this[index];
                _lookup.Remove(oldItem.Id);
                _lookup[item.Id] = item;
                base.SetItem(index, item);
            }
        }

        public void RemoveLayer()
        {
            if (Layer != null) MapContext.Controller.GraphicsLayerController.RemoveLayer(Layer);
        }

        public virtual void Destroy()
        {
            RemoveLayer();
            // Destroys the items but leaves them in the list and the lookup; only the layer is
            // removed from the map.
            Items.ForEach(x => x.Destroy());
        }
    }
}
