/*
 * Keeps an ordered collection of list items, keyed by item ID, and loads it from or saves it to a
 * JSON array at the binding's ListContentsPath. Items are added by a default-valued new item, by a
 * JSON load or by entity data. Every item that enters the collection passes through HookItem,
 * which subscribes to the item's delete, completeness and value events, activates it when the list
 * is active and raises the added events. Items removed directly or dropped by a replacing load
 * pass through UnHookItem, which undoes that. Public edits run through Edit to get an update
 * context, and the Contents and HasPopulatedItems reads take RootLock.
 */
using Pelravel.Responder.Core.Configuration.Models.FieldConfigs.Base;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class ListField : BaseBoundCompositeField<IInternalListFieldItem, IListFieldItem, IListBinding>, IInternalListField, IListField
    {
        /// <summary>
        /// ItemAdded and ItemRemoved are queued with FireEventPostUpdate, so subscribers see them
        /// only after the current update, while the internal events below fire at once inside it.
        /// </summary>
        public event EventHandler<IListFieldItem>? ItemAdded;
        public event EventHandler<IListFieldItem>? ItemRemoved;
        public event InternalUpdateEvent<IFormUpdateContext, IInternalCompositeField>? InternalItemAdded;
        public event InternalUpdateEvent<IFormUpdateContext, IInternalCompositeField>? InternalItemRemoved;

        /// <summary>
        /// Each call builds a fresh item config via CreateItemConfig and reads RootNodeInternal
        /// when the item is created, not when the list is constructed.
        /// </summary>
        private readonly Func<ListFieldItem> _newItemCreator;
        private readonly IDynamicLabel _listTitle;
        /// <summary>
        /// Keyed by each item's ID, which is what SetEntityData, RemoveItemFromContents and the
        /// load merges look items up by.
        /// </summary>
        private readonly OrderedReadOnlyList<IInternalListFieldItem> _contents;
        private readonly IBehaviour<IInternalListField>? _atLeastOneItemBehaviour;
        /// <summary>
        /// Cached result of CalculateHasPopulatedItems, refreshed only in
        /// RecalculateCompletenessFlags.
        /// </summary>
        private bool _hasPopulatedItems;

        public ListField(IFieldContext context, IListFieldConfig fieldConfig)
            : base(context.LoggerFactory.CreateLogger<ListField>(),
                   context,
                   fieldConfig,
                   DataType.List)
        {
            _contents = new OrderedReadOnlyList<IInternalListFieldItem>(x => x.ID);
            _atLeastOneItemBehaviour = fieldConfig.AtLeastOneListItemBehaviour;
            _listTitle = fieldConfig.GetTitle(this);
            MasterEntity = fieldConfig.MasterEntity;
            ItemLabel = fieldConfig.ItemLabel;
            _newItemCreator = () => new ListFieldItem(context, fieldConfig.CreateItemConfig(), RootNodeInternal, this);
        }

        public IReadOnlyList<IListFieldItem> Contents
        {
            get
            {
                lock(RootLock)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while the
                    // list keeps changing.
                    return _contents.ToList();
                }
            }
        }

        public MasterEntity? MasterEntity { get; }
        public IDynamicLabel ItemLabel { get; }

        public bool HasPopulatedItems
        {
            get
            {
                lock(RootLock)
                {
                    return _hasPopulatedItems;
                }
            }
        }

        public override void Activate(IFormUpdateContext context)
        {
            base.Activate(context);
            // The at-least-one-item behaviour is activated only after the base activation has run.
            _atLeastOneItemBehaviour?.Activate(this, context);
        }

        protected override void OnEffectiveModeChanged(IFormUpdateContext context)
        {
            // Items recalculate their own effective mode before the base class reacts to the
            // list's change.
            ChildrenInternal.ForEach(field => field.RecalculateEffectiveMode(context));
            base.OnEffectiveModeChanged(context);
        }

        public override void LoadDefaultValue(IFormUpdateContext context)
        {
            // ListFieldItem has a default value, but for ListField it would be odd to have a default ListFieldItem
        }

        public override void ResetToDefaultValue(IFormUpdateContext context)
        {
            // The ToList copy is needed because RemoveItemFromContents removes from _contents,
            // which is the collection ChildrenInternal returns, during the loop.
            ChildrenInternal.ToList().ForEach(child => RemoveItemFromContents(child, context));
        }

        public override void LoadValue(JToken root, BindingType bindingType, IListBinding binding, NodeLoadOptions nodeLoadOptions, IFormUpdateContext context)
        {
            // When the path yields no JArray, the method leaves the items unchanged and raises no
            // value change.
            if(FieldContext.PathUtils.LoadJToken(root, binding.ListContentsPath) is JArray token)
            {
                // Example with current IDs a and b and token IDs b and c: Replace updates b,
                // creates c and unhooks a, while any other mode updates b, creates c and keeps a.
                if(nodeLoadOptions.OverwriteMode == OverwriteMode.Replace)
                {
                    // New items are filled from their token before they are hooked, so added-event
                    // handlers see the loaded item.
                    _contents.CreateUpdateOrRemove(token,
                                                   GenerateItemIdFromToken,
                                                   t => CreateItemFromTokenAndHook(item => item.UpdateFromToken(context, t, bindingType, nodeLoadOptions), context),
                                                   (t, item) => item.UpdateFromToken(context, t, bindingType, nodeLoadOptions),
                                                   item => UnHookItem(item, context));
                }
                else
                {
                    _contents.CreateOrUpdate(token,
                                             GenerateItemIdFromToken,
                                             t => CreateItemFromTokenAndHook(item => item.UpdateFromToken(context, t, bindingType, nodeLoadOptions), context),
                                             (t, item) => item.UpdateFromToken(context, t, bindingType, nodeLoadOptions));
                }
                // One value-changed notification covers the whole load, however many items were
                // touched.
                OnValueChanged(context);
            }
        }

        public override bool ContainsRmsEntity()
        {
            lock(RootLock)
            {
                // Only items that implement IEntitySink are asked; other items count as not
                // containing an entity.
                return _contents.OfType<IEntitySink>().Any(x => x.ContainsRmsEntity());
            }
        }

        public override bool ContainsRmsEntity(string masterIndexId)
        {
            lock(RootLock)
            {
                return _contents.Any(x => x.MasterIndexId == masterIndexId);
            }
        }

        public IListFieldItem AddNewItem()
        {
            // Edit supplies the update context that the internal overload below needs.
            return Edit(AddNewItem);
        }

        public IInternalListFieldItem AddNewItem(IFormUpdateContext context)
        {
            IInternalListFieldItem newItem = CreateDefaultItem(context);
            AddItemToContents(newItem, context);
            return newItem;
        }

        protected override string SetEntityData(IEntityData entity, NodeLoadOptions loadOptions, IFormUpdateContext context)
        {
            // Lookup order is a MasterIndexId match for RMS data first, then a plain ID match, and
            // a new item only when both fail; the returned ID is that of the item used.
            IInternalListFieldItem? item = null;
            if(entity.IsRmsData)
            {
                // If we have a RMS value, try to find matching element in _contents and use it
                item = _contents.FirstOrDefault(x => x.MasterIndexId == entity.Id);
            }
            if(item == null)
            {
                item = _contents.ContainsKey(entity.Id) ? _contents[entity.Id] : null;
            }
            if(item == null)
            {
                // The new item gets its entity data before it is hooked and added, matching the
                // load path.
                item = CreateItemFromToken(item => item.SetEntityData(context, entity));
                AddItemToContents(item, context);
            }
            else
            {
                item.SetEntityData(context, entity);
            }
            return item.ID;
        }

        private void AddItemToContents(IInternalListFieldItem item, IFormUpdateContext context)
        {
            HookItem(item, context);
            // HookItem runs first, so the added events fire before the item is in _contents.
            _contents.Add(item);
            OnValueChanged(context);
        }

        private void ListItemDeleteRequested(object? sender, EventArgs e)
        {
            if(sender is IInternalListFieldItem listFieldItem)
            {
                // The item's delete request carries no context, so removal is wrapped in Edit to
                // get one.
                Edit(context => RemoveItemFromContents(listFieldItem, context));
            }
        }

        private void RemoveItemFromContents(IInternalListFieldItem item, IFormUpdateContext context)
        {
            UnHookItem(item, context);
            _contents.Remove(item.ID);
            OnValueChanged(context);
        }

        private string GenerateItemIdFromToken(JToken token)
        {
            // An item's ID is the string at ".id" inside its own token, and CreateUpdateOrRemove
            // and CreateOrUpdate match existing items by it.
            return FieldContext.PathUtils.LoadString(token, ".id");
        }

        private ListFieldItem CreateItemFromTokenAndHook(Action<ListFieldItem> updateItem, IFormUpdateContext context)
        {
            ListFieldItem item = CreateItemFromToken(updateItem);
            HookItem(item, context);
            return item;
        }

        private ListFieldItem CreateItemFromToken(Action<ListFieldItem> updateItem)
        {
            ListFieldItem item = CreateNewItem();
            updateItem.Invoke(item);
            return item;
        }

        private ListFieldItem CreateDefaultItem(IFormUpdateContext context)
        {
            ListFieldItem item = CreateNewItem();
            item.LoadDefaultValue(context);
            return item;
        }

        private ListFieldItem CreateNewItem() => _newItemCreator.Invoke();

        private void HookItem(IInternalListFieldItem item, IFormUpdateContext context)
        {
            // An item joins an active list already active, and one in an inactive list stays
            // inactive until the list itself is activated.
            context.FireEventPostUpdate(ItemAdded, this, item);
            item.DeleteRequested += ListItemDeleteRequested;
            item.InternalCompleteStatusChanged += ListItemOnInternalCompleteStatusChanged;
            item.InternalValueChanged += FireValueChanged;
            if(IsActive)
            {
                item.Activate(context);
            }
            context.FireEvent(InternalItemAdded, item);
        }

        private void UnHookItem(IInternalListFieldItem item, IFormUpdateContext context)
        {
            // Handlers are removed first, so events the item raises while deactivating or being
            // removed no longer reach the list.
            context.FireEventPostUpdate(ItemRemoved, this, item);
            item.DeleteRequested -= ListItemDeleteRequested;
            item.InternalCompleteStatusChanged -= ListItemOnInternalCompleteStatusChanged;
            item.InternalValueChanged -= FireValueChanged;
            if(item.IsActive)
            {
                item.Deactivate(context);
            }
            // OnRemoved is called after any deactivation, and InternalItemRemoved is raised last.
            item.OnRemoved(context);
            context.FireEvent(InternalItemRemoved, item);
        }

        private void ListItemOnInternalCompleteStatusChanged(IFormUpdateContext context)
        {
            // Any change in an item's completeness makes the list recompute its own flags.
            RecalculateCompleteness(context);
        }

        protected override void SaveValue(JToken root, BindingType bindingType, IListBinding binding, NodeSaveOptions nodeSaveOptions)
        {
            // Each item saves into its own new JObject, and the whole array, empty when there are
            // no items, is written to ListContentsPath.
            JArray PopulatedContents = new JArray();
            foreach(IInternalListFieldItem Item in ChildrenInternal)
            {
                JToken tempToken = new JObject();
                Item.SaveValue(tempToken, bindingType, nodeSaveOptions);
                PopulatedContents.Add(tempToken);
            }
            FieldContext.PathUtils.SaveJToken(root, binding.ListContentsPath, PopulatedContents);
        }

        protected override bool RecalculateCompletenessFlags()
        {
            // The non-short-circuit | makes SetFlag run even when the base already reported a
            // change, and the result is true if either flag changed.
            return base.RecalculateCompletenessFlags()
                | SetFlag(ref _hasPopulatedItems, CalculateHasPopulatedItems());
        }

        /// <summary>
        /// This differs from IsPopulated: a list holding one item whose IsPopulated is false counts
        /// as populated, but HasPopulatedItems stays false.
        /// </summary>
        private bool CalculateHasPopulatedItems() => ChildrenInternal.Any(field => field.IsPopulated);

        /// <summary>
        /// Populated means at least one item exists, whatever the items hold; Contents takes the
        /// lock and copies.
        /// </summary>
        protected override bool CalculateIsPopulated() => Contents.Count > 0;

        protected override bool CalculateIsDefault() => Contents.Count == 0;

        public override IReadOnlyCollection<IInternalListFieldItem> ChildrenInternal => _contents;

        public override bool ContainsText(string textFilter) => ChildrenInternal.Any(child => child.ContainsText(textFilter));

        public IDynamicLabel FormTitle => _listTitle;

        public MasterEntity? GetMasterEntity() => MasterEntity;

        /// <summary>
        /// Only items that implement IEntitySource are returned, in list order, as a snapshot.
        /// </summary>
        public IReadOnlyList<IEntitySource> GetEntitySources() => Contents.OfType<IEntitySource>().ToList();

        public override void Dispose()
        {
            // Disposes the title, the item label and the optional behaviour before the base
            // clean-up; the items are not disposed here.
            _listTitle.Dispose();
            ItemLabel.Dispose();
            _atLeastOneItemBehaviour?.Dispose();
            base.Dispose();
        }
    }
}
