/*
 * Base class for keyed collections of child models under one parent within a CAD root model.
 * Derived classes pass in batches of DTOs or single DTOs, and each DTO is mapped to a key.
 * Existing models are updated in place by a caller-supplied updater, and missing ones are built by
 * a creator. Additions and removals from one call are gathered into one SubModelsChangedArgs and
 * raised as CollectionChanged through the update context after the update, with the parent as
 * sender. The Values getters take Lock and return copied lists, so callers can enumerate them
 * while the dictionary changes.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Infrastructure.Util.Event;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.SubModelCollection
{
    public abstract class BaseSubModelCollection<TRoot, TParent, TKey, TValueInterface, TValueImplementation> : BaseCadSubModel<TRoot>, ISubModelCollection<TParent, TKey, TValueInterface>
        where TRoot : ICadRootModel
        where TValueImplementation : TValueInterface
    {
        private readonly TParent _parent;
        /// <summary>
        /// Holds the concrete models, so derived code can reach implementation members while
        /// consumers see only TValueInterface.
        /// </summary>
        private readonly Dictionary<TKey, TValueImplementation> _subModels = new Dictionary<TKey, TValueImplementation>();

        protected BaseSubModelCollection(TParent parent, TRoot root) : base(root)
        {
            _parent = parent;
        }

        public TParent Parent => _parent;

        public IReadOnlyCollection<TValueInterface> Values
        {
            get
            {
                lock (Lock)
                {
                    // Don't just return _subModels.Values.ToList() because we may want to dispose _subModels.Values, in
                    // which case that could cause a crash if put in the ui layer
                    return _subModels.Values.OfType<TValueInterface>().ToList();
                }
            }
        }

        /// <summary>
        /// A copy of the concrete models for internal use, taken under the same lock as Values.
        /// </summary>
        public IReadOnlyCollection<TValueImplementation> ValuesInternal
        {
            get
            {
                lock (Lock)
                {
                    return _subModels.Values.ToList();
                }
            }
        }

        /// <summary>
        /// Only raised through FireEventPostUpdate with the parent as sender, so handlers run after
        /// the update rather than in the middle of it.
        /// </summary>
        public event EventListener<ISubModelsChangedArgs<TKey, TValueInterface>, TParent> CollectionChanged;

        /// <summary>
        /// A full sync: the DTO list is treated as the complete set, so any existing key absent
        /// from it is removed and, if disposable, disposed.
        /// </summary>
        protected void UpdateFromDtos<TDto>(IEnumerable<TDto> dtos,
            Func<TDto, TKey> toKey,
            Action<TValueImplementation, TDto, ICadUpdateContext> existingUpdater,
            Func<TDto, ICadUpdateContext, TValueImplementation> newCreator,
            ICadUpdateContext updateContext)
        {
            UpdateFromDtos(dtos, toKey, existingUpdater, newCreator, true, updateContext);
        }

        /// <summary>
        /// A partial sync: it only adds and updates, and keys absent from dtos stay as they are.
        /// </summary>
        protected void UpdateFromDtosWithoutDelete<TDto>(IEnumerable<TDto> dtos,
            Func<TDto, TKey> toKey,
            Action<TValueImplementation, TDto, ICadUpdateContext> existingUpdater,
            Func<TDto, ICadUpdateContext, TValueImplementation> newCreator,
            ICadUpdateContext updateContext)
        {
            UpdateFromDtos(dtos, toKey, existingUpdater, newCreator, false, updateContext);
        }

        private void UpdateFromDtos<TDto>(IEnumerable<TDto> dtos,
            Func<TDto, TKey> toKey,
            Action<TValueImplementation, TDto, ICadUpdateContext> existingUpdater,
            Func<TDto, ICadUpdateContext, TValueImplementation> newCreator,
            bool deleteUnknown,
            ICadUpdateContext updateContext)
        {
            // A null list counts as empty, which under deleteUnknown removes every model.
            if (dtos == null)
            {
                dtos = new List<TDto>();
            }

            var addedSubModels = new List<KeyValuePair<TKey, TValueInterface>>();
            var removedSubModels = new List<KeyValuePair<TKey, TValueInterface>>();
            var processedModels = new HashSet<TKey>();

            foreach (var dto in dtos)
            {
                var key = toKey(dto);
                // Keys are recorded even for existing models so that updated entries are not
                // treated as unknown below. A key repeated within one batch creates a model on its
                // first occurrence and goes to existingUpdater on the later ones.
                processedModels.Add(key);
                if (_subModels.TryGetValue(key, out var existingModel))
                {
                    existingUpdater(existingModel, dto, updateContext);
                }
                else
                {
                    var model = newCreator(dto, updateContext);
                    _subModels.Add(key, model);
                    // Only new models enter the change args, so updating an existing model raises
                    // no CollectionChanged.
                    addedSubModels.Add(new KeyValuePair<TKey, TValueInterface>(key, model));
                }
            }

            if (deleteUnknown)
            {
                // ToList materialises the keys before removal, because removing while enumerating
                // Keys would throw. For example, with models A, B and C and DTOs for A and C, only
                // B is removed.
                var unknownKeys = _subModels.Keys.Except(processedModels).ToList();
                foreach (var key in unknownKeys)
                {
                    // Disposal happens before the model is reported, so Removed handlers receive
                    // objects that are already disposed.
                    _subModels.Remove(key, out var removed);
                    (removed as IDisposable)?.Dispose();
                    removedSubModels.Add(new KeyValuePair<TKey, TValueInterface>(key, removed));
                }
            }

            // The event fires at most once per call, and only if something was added or removed.
            if (addedSubModels.Any() || removedSubModels.Any())
            {
                var args = new SubModelsChangedArgs<TKey, TValueInterface>(addedSubModels, removedSubModels);
                updateContext.FireEventPostUpdate(CollectionChanged, _parent, args);
            }
        }

        /// <summary>
        /// A single-item form of the sync: it never removes, and its creator also receives the key.
        /// </summary>
        protected void AddOrUpdate<TDto>(
            TDto dto,
            Func<TDto, TKey> dtoToKey,
            Action<TValueImplementation, TDto, ICadUpdateContext> updateExistingModel,
            Func<TDto, TKey, ICadUpdateContext, TValueImplementation> createNewModel,
            ICadUpdateContext updateContext)
        {
            // pair stays null when an existing model is updated, so only a creation raises
            // CollectionChanged.
            KeyValuePair<TKey, TValueInterface>? pair = null;
            var key = dtoToKey(dto);
            if (_subModels.TryGetValue(key, out var existingModel))
            {
                updateExistingModel(existingModel, dto, updateContext);
            }
            else
            {
                var model = createNewModel(dto, key, updateContext);
                _subModels.Add(key, model);
                pair = new KeyValuePair<TKey, TValueInterface>(key, model);
            }

            if (pair != null)
            {
                var args = new SubModelsChangedArgs<TKey, TValueInterface>(
                    new List<KeyValuePair<TKey, TValueInterface>> { pair.Value },
                    new List<KeyValuePair<TKey, TValueInterface>>());
                updateContext.FireEventPostUpdate(CollectionChanged, _parent, args);
            }
        }

        public void Clear(ICadUpdateContext updateContext)
        {
            var addedSubModels = new List<KeyValuePair<TKey, TValueInterface>>();
            // The pairs are copied before clearing so the event can still report every entry that
            // was removed.
            var removedSubModels = _subModels.Select(pair => new KeyValuePair<TKey, TValueInterface>(pair.Key, pair.Value)).ToList();
            _subModels.Clear();

            if (removedSubModels.Any())
            {
                var args = new SubModelsChangedArgs<TKey, TValueInterface>(addedSubModels, removedSubModels);
                updateContext.FireEventPostUpdate(CollectionChanged, _parent, args);
            }
        }

        public bool Remove(TKey key, ICadUpdateContext updateContext)
        {
            var addedSubModels = new List<KeyValuePair<TKey, TValueInterface>>();
            var removedSubModels = new List<KeyValuePair<TKey, TValueInterface>>();
            // A missing key leaves existingModel at its default, so the method returns false and
            // raises no event.
            var existingModel = _subModels.Remove(key, out var removed) ? removed : default(TValueImplementation);
            if (existingModel != null)
            {
                removedSubModels.Add(new KeyValuePair<TKey, TValueInterface>(key, existingModel));
                var args = new SubModelsChangedArgs<TKey, TValueInterface>(addedSubModels, removedSubModels);
                updateContext.FireEventPostUpdate(CollectionChanged, _parent, args);
                return true;
            }

            return false;
        }
    }
}
