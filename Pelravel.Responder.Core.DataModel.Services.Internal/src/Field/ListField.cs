/*
 * Keeps an ordered list of sub-record items keyed by item ID, filling it from a JSON array at the
 * binding's list-contents path and writing it back as a fresh array of one object per item. Items
 * are matched across loads by the string at their ".id" path, and entity data is matched by master
 * index ID or item ID. Every item that enters the list passes through HookItem and every item that
 * leaves passes through UnHookItem. These subscribe or unsubscribe the item's events, activate or
 * deactivate it, and raise the public post-update and internal add/remove events. Each add, remove
 * or load ends in OnValueChanged. Item completeness changes trigger a recalculation that refreshes
 * _hasPopulatedItems. Public entry points take RootLock or go through Edit, while the overloads
 * that take a context run inside an existing update.
 */
using Microsoft.Extensions.Logging;
using DynamicData;

using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;

using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class ListField : BaseBoundCompositeField<IInternalListFieldItem, IListFieldItem, IListBinding>,
                         IInternalListField
{
    private readonly IDynamicLabel _listTitle;
    /// <summary>
    /// Keyed by each item's ID, so lookups, ContainsKey and Remove all go by ID while insertion
    /// order is kept for saving and indexing.
    /// </summary>
    private readonly OrderedReadOnlyList<IInternalListFieldItem> _contents;
    private readonly IBehaviour<IInternalListField> _atLeastOneItemBehaviour;
    private readonly IListFieldConfig _listFieldConfig;
    /// <summary>
    /// Changed only in RecalculateCompletenessFlags; true once any item reports IsPopulated.
    /// </summary>
    private bool _hasPopulatedItems;
    /// <summary>
    /// Passed by ref to the base path-dictionary helper so it can store this list's path.
    /// </summary>
    private string _listFieldPath;
    private readonly IListFieldItemTypes _creationChoices;

    public event EventHandler<IListFieldItem> ItemAdded;
    public event EventHandler<IListFieldItem> ItemRemoved;
    public event InternalUpdateEvent<IFormUpdateContext, IInternalCompositeField> InternalItemAdded;
    public event InternalUpdateEvent<IFormUpdateContext, IInternalCompositeField> InternalItemRemoved;

    public ListField(IFieldContext context, IListFieldConfig fieldConfig) 
        : base(context.LoggerFactory.CreateLogger<ListField>(), context, fieldConfig, DataType.List)
    {
        _listFieldConfig = fieldConfig;
        _contents = new OrderedReadOnlyList<IInternalListFieldItem>(x => x.ID);
        _atLeastOneItemBehaviour = fieldConfig.AtLeastOneListItemBehaviour;
        _listTitle = fieldConfig.GetTitle(this);
        MasterEntity = fieldConfig.MasterEntity;
        ItemLabel = fieldConfig.ItemLabel;
        _creationChoices = fieldConfig.ItemTypes;
    }

    public IListFieldItemTypes ItemTypes
    {
        get { lock (RootLock) { return _creationChoices; } }
    }

    public IReadOnlyList<IListFieldItem> Contents
    {
        // Returns a copy, so callers can enumerate it while items are added or removed under the
        // lock.
        get { lock (RootLock) { return _contents.ToList(); } }
    }

    public MasterEntity? MasterEntity { get; }

    public IDynamicLabel ItemLabel { get; }

    public bool HasPopulatedItems 
    {
        get { lock (RootLock) { return _hasPopulatedItems; } }
    }

    public override void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary)
    {
        AddSelfToPathDictionary(dictionary, ref _listFieldPath, DataBinding.ListContentsPath);
    }

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        // The behaviour comes from config and may be null; it is activated only after base
        // activation.
        _atLeastOneItemBehaviour?.Activate(this, context);
    }

    protected override void OnEffectiveModeChanged(IFormUpdateContext context)
    {
        // Children recalculate their modes before the base handling of the mode change runs.
        ChildrenInternal.ForEach(field => field.RecalculateEffectiveMode(context));
        base.OnEffectiveModeChanged(context);
    }

    /// <summary>
    /// Left empty: a list's default is having no items, and no default item is created on load.
    /// </summary>
    public override void LoadDefaultValue(IFormUpdateContext context)
    {
    }

    /// <summary>
    /// Each removal goes through UnHookItem, so removed items are deactivated, notified and
    /// announced, and the list ends empty, which makes CalculateIsDefault true.
    /// </summary>
    public override void ResetToDefaultValue(IFormUpdateContext context)
    {
        // Because we are removing child, we need to deal with copies to avoid enumeration issues
        ChildrenInternal.ToList().ForEach(child => RemoveItemFromContents(child, context));
    }

    public override void LoadValue(JToken root, BindingType bindingType, IListBinding binding, NodeLoadOptions nodeLoadOptions, IFormUpdateContext context)
    {
        // When the path holds no array, nothing changes and OnValueChanged is not raised.
        if (FieldContext.PathUtils.LoadJToken(root, binding.ListContentsPath) is JArray itemsArray)
        {
            // With Default, items whose ID is missing from the array are unhooked and removed;
            // otherwise they are kept. Example: contents A,B and array B,C give B,C under
            // Default (B updated, C created, A unhooked) and A,B,C otherwise.
            if (nodeLoadOptions.OverwriteMode == OverwriteMode.Default)
            {
                _contents.CreateUpdateOrRemove(
                    itemsArray,
                    GenerateItemIdFromToken,
                    token => CreateAndUpdateItemAndHook(item => item.UpdateFromToken(context, token, bindingType, nodeLoadOptions.ChildOptions), context),
                    (token, item) => item.UpdateFromToken(context, token, bindingType, nodeLoadOptions.ChildOptions),
                    item => UnHookItem(item, context));
            }
            else
            {
                _contents.CreateOrUpdate(
                    itemsArray,
                    GenerateItemIdFromToken,
                    token => CreateAndUpdateItemAndHook(item => item.UpdateFromToken(context, token, bindingType, nodeLoadOptions.ChildOptions), context),
                    (token, item) => item.UpdateFromToken(context, token, bindingType, nodeLoadOptions.ChildOptions));
            }

            // Raised once for the whole batch, not once per item.
            OnValueChanged(context);
        }
    }

    public override bool ContainsRmsEntity()
    {
        lock (RootLock)
        {
            // Only items that implement IEntitySink are asked; any other items count as not
            // containing one.
            return _contents.OfType<IEntitySink>().Any(x => x.ContainsRmsEntity());
        }
    }

    public override bool ContainsRmsEntity(string masterIndexId)
    {
        lock (RootLock)
        {
            // Compares master index IDs, not item IDs.
            return _contents.Any(x => x.MasterIndexId == masterIndexId);
        }
    }

    /// <summary>
    /// Wraps the context overload in Edit, so creation and insertion happen in one update.
    /// </summary>
    public IListFieldItem AddNewItem(IListFieldItemType itemType = null)
    {
        // Hold lock whilst creating and adding new item
        return Edit<IInternalListFieldItem>(context => AddNewItem(context, itemType));
    }

    public IInternalListFieldItem AddNewItem(IFormUpdateContext context, IListFieldItemType itemType = null)
    {
        // Defaults are loaded before the item is hooked, so the add events see an initialised
        // item.
        IInternalListFieldItem item = CreateDefaultItem(context, itemType);
        AddItemToContents(item, context);
        return item;
    }

    protected override string SetEntityData(IEntityData entity, NodeLoadOptions loadOptions, IFormUpdateContext context)
    {
        IInternalListFieldItem item = null;
        // RMS data is matched first on MasterIndexId and then falls back to item ID. An RMS entity
        // with Id "X" finds an item whose MasterIndexId is "X" even when that item's ID differs,
        // and the ID returned is the item's own ID.
        if (entity.IsRmsData)
        {
            item = _contents.FirstOrDefault(x => x.MasterIndexId == entity.Id);
        }            

        item ??= _contents.ContainsKey(entity.Id) ? _contents[entity.Id] : null;

        if (item == null)
        {
            // A new item receives the entity data before it is hooked and added.
            item = CreateAndUpdateItem(item => item.SetEntityData(context, entity));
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
        // Hooking happens before insertion, mirroring RemoveItemFromContents, which unhooks before
        // removal.
        HookItem(item, context);
        _contents.Add(item);
        OnValueChanged(context);
    }

    private void ListItemDeleteRequested(object sender, EventArgs e)
    {
        // Senders that are not list items are ignored.
        if (sender is IInternalListFieldItem listFieldItem)
        {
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
        // An item's identity is the string at ".id" in its JSON object, which is what lets
        // CreateOrUpdate match tokens to existing items.
        return FieldContext.PathUtils.LoadString(token, ".id");
    }

    private ListFieldItem CreateAndUpdateItemAndHook(Action<ListFieldItem> updateItem, IFormUpdateContext context)
    {
        ListFieldItem item = CreateAndUpdateItem(updateItem);
        // Does not add the item to _contents or raise OnValueChanged; LoadValue hands the returned
        // item back to the collection's create callback.
        HookItem(item, context);
        return item;
    }

    private ListFieldItem CreateAndUpdateItem(Action<ListFieldItem> updateItem)
    {
        ListFieldItem item = CreateNewItem();
        updateItem(item);
        return item;
    }

    private ListFieldItem CreateDefaultItem(IFormUpdateContext context, IListFieldItemType itemType = null)
    {
        ListFieldItem item = CreateNewItem(itemType);
        item.LoadDefaultValue(context);
        return item;
    }

    private ListFieldItem CreateNewItem(IListFieldItemType itemType = null)
    {
        // A null item type is passed straight to CreateItemConfig.
        return new ListFieldItem(FieldContext, _listFieldConfig.CreateItemConfig(itemType), RootNodeInternal, this);
    }

    private void HookItem(IInternalListFieldItem item, IFormUpdateContext context)
    {
        // ItemAdded is deferred until the update finishes, while InternalItemAdded fires within
        // the update after activation.
        context.FireEventPostUpdate(ItemAdded, this, item);
        item.DeleteRequested += ListItemDeleteRequested;
        item.InternalCompleteStatusChanged += ListItemOnInternalCompleteStatusChanged;
        item.InternalValueChanged += FireValueChanged;

        if (IsActive)
        {
            item.Activate(context);
        }

        context.FireEvent(InternalItemAdded, item);
    }

    private void UnHookItem(IInternalListFieldItem item, IFormUpdateContext context)
    {
        context.FireEventPostUpdate(ItemRemoved, this, item);
        item.DeleteRequested -= ListItemDeleteRequested;
        item.InternalCompleteStatusChanged -= ListItemOnInternalCompleteStatusChanged;
        item.InternalValueChanged -= FireValueChanged;

        // Checks the item's own state rather than the list's, so an item is deactivated only if it
        // was actually active.
        if (item.IsActive)
        {
            item.Deactivate(context);
        }

        // OnRemoved runs after deactivation and before InternalItemRemoved.
        item.OnRemoved(context);

        context.FireEvent(InternalItemRemoved, item);
    }

    private void ListItemOnInternalCompleteStatusChanged(IFormUpdateContext context)
    {
        // Called when a list item's complete status changes
        RecalculateCompleteness(context);
    }

    protected override void SaveValue(JToken root, BindingType bindingType, IListBinding binding, NodeSaveOptions nodeSaveOptions)
    {
        var jArray = new JArray();
        // Saved in _contents order, so array positions match the indexes used by GetPathForChild.
        foreach (IInternalListFieldItem child in ChildrenInternal)
        {
            var jObject = new JObject();
            child.SaveValue(jObject, bindingType, nodeSaveOptions.ChildOptions);
            jArray.Add(jObject);
        }

        // An array is always written, so an empty list saves as an empty array rather than leaving
        // the path untouched.
        FieldContext.PathUtils.SaveJToken(root, binding.ListContentsPath, jArray);
    }

    protected override bool RecalculateCompletenessFlags()
    {
        // Uses non-short-circuit | so SetFlag always runs; the result is true if either the base
        // flags or _hasPopulatedItems changed.
        return base.RecalculateCompletenessFlags() | SetFlag(ref _hasPopulatedItems, CalculateHasPopulatedItems());
    }

    private bool CalculateHasPopulatedItems()
    {
        return ChildrenInternal.Any(field => field.IsPopulated);
    }

    protected override bool CalculateIsPopulated()
    {
        // Any item makes the list populated, even an empty one; HasPopulatedItems is the stricter
        // check.
        return Contents.Count > 0;
    }

    protected override bool CalculateIsDefault()
    {
        return Contents.Count == 0;
    }

    public override IReadOnlyCollection<IInternalListFieldItem> ChildrenInternal => _contents;

    public override bool ContainsText(string textFilter) => ChildrenInternal.Any(child => child.ContainsText(textFilter));

    public IDynamicLabel FormTitle => _listTitle;

    public MasterEntity? GetMasterEntity()
    {
        return MasterEntity;
    }

    public override void Dispose()
    {
        _listTitle.Dispose();
        ItemLabel.Dispose();
        // The behaviour may be null when config supplies none.
        _atLeastOneItemBehaviour?.Dispose();

        base.Dispose();
    }

    public string GetPathForChild(ListFieldItem listFieldItem)
    {
        int index = ChildrenInternal.IndexOf(listFieldItem);

        string childPath = DataBinding.ListContentsPath;
        string listPath = GetListPath();

        // A top-level list uses the contents path alone; a nested list combines the child form of
        // the path with the enclosing list's path.
        string pathToChild = listPath == null
            ? childPath.ToOnlineValidationPath()
            : childPath.ToOnlineValidationListChildPath().CombineListPath(listPath);

        // The item's position is appended, for example "[2]" for the third item.
        pathToChild += $"[{index}]";
        return pathToChild;
    }

    public IReadOnlyList<IEntitySource> GetEntitySources()
    {
        // Only items implementing IEntitySource are returned, taken from a copy of the contents.
        return Contents.OfType<IEntitySource>().ToList();
    }
}
