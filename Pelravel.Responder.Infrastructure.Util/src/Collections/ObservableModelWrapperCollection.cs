/*
 * Mirrors a set of models as view models in a keyed observable collection, where each view model's
 * key is the model key taken from its wrapped Model. The factory builds a view model for a new
 * key. An existing one is refreshed in place when it implements IUpdateableModelWrapper. UpdateAll
 * reconciles the whole collection against a new set of models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json;

namespace Pelravel.Responder.Infrastructure.Util.Collections
{
    public class ObservableModelWrapperCollection<TModel, TViewModel> : KeyedObservableCollection<TViewModel>
        where TViewModel : IModelWrapper<TModel>
    {
        private readonly Func<TModel, string> _modelKeyExtractor;
        private readonly Func<TModel, TViewModel> _viewModelFactory;

        public TViewModel this[TModel model]
        {
            get { return this[_modelKeyExtractor(model)]; }
        }

        public ObservableModelWrapperCollection(
            Func<TModel, string> modelKeyExtractor,
            Func<TModel, TViewModel> viewModelFactory)
            : base(vm => modelKeyExtractor(vm.Model))
        {
            _modelKeyExtractor = modelKeyExtractor;
            _viewModelFactory = viewModelFactory;
        }

        public void UpdateAll(IEnumerable<TModel> models)
        {
            // Duplicate model keys make ToDictionary throw before anything is removed or added.
            var newDictionary = models.ToDictionary(_modelKeyExtractor);
            // Keys are copied to a list first so that removals don't run while the key set is
            // being enumerated.
            Keys.ToList().Where(key => !newDictionary.ContainsKey(key)).ForEach(x => Remove(this[x]));
            newDictionary.Values.ForEach(x => AddOrUpdate(x));
        }

        public TViewModel AddOrUpdate(TModel model)
        {
            TViewModel viewModel;
            var key = _modelKeyExtractor(model);

            if (!Contains(key))
            {
                viewModel = _viewModelFactory(model);
                Add(viewModel);
            }
            else
            {
                viewModel = this[key];
                // An existing wrapper that doesn't implement IUpdateableModelWrapper is returned
                // unchanged.
                if (viewModel is IUpdateableModelWrapper<TModel> updateableViewModel)
                {
                    updateableViewModel.UpdateFromModel(model);
                }
            }

            return viewModel;
        }

        public TViewModel Add(TModel model)
        {
            var key = _modelKeyExtractor(model);

            // Unlike AddOrUpdate, an existing view model is returned as is and not updated.
            if (!Contains(key))
            {
                var viewModel = _viewModelFactory(model);
                Add(viewModel);
            }

            return this[key];
        }

        public TViewModel Remove(TModel model)
        {
            var key = _modelKeyExtractor(model);
            return Remove(key);
        }

        public bool Contains(TModel model)
        {
            return Contains(_modelKeyExtractor(model));
        }
    }
}
