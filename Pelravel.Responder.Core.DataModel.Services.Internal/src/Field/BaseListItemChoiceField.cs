/*
 * Keeps a choice field's selectable options in step with a list field found by path at activation.
 * Each list item gets a ListItemChoiceValue paired with an activated condition, which is a
 * TrueCondition when no include condition is configured. These are tracked in three dictionaries
 * keyed by ID and by item. The list field's ItemAdded and ItemRemoved events keep the maps
 * current, and every change regenerates all choice labels and raises ListItemChoicesChanged.
 * Subclasses implement UpdateSelectedChoiceValue and use ItemIdToDisplayValue and
 * GetChoiceValueFromId to turn stored item IDs into display text or choice values.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;


namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public abstract class BaseListItemChoiceField<TData, TFieldType> :
        BaseSimpleBoundPrimitiveField<TData, TFieldType, ISimplePrimitiveBinding>, IInternalListItemAssociation
    where TFieldType : ISimpleListItemChoiceFieldTypeSpec
{
    private readonly string _listPath;
    private readonly IConditionSpec _includeItemCondition;
    private readonly Dictionary<string, IListFieldItem> _idToItem = new(); // Dictionary is not thread safe, must be careful
    /// <summary>
    /// Holds each item's condition so it can be deactivated when the item leaves or the items are
    /// rebuilt.
    /// </summary>
    private readonly Dictionary<IListFieldItem, ICondition> _itemToConditionMap = new();
    /// <summary>
    /// Holds each item's choice value; its values are what ListItemChoices exposes.
    /// </summary>
    private readonly Dictionary<IListFieldItem, ListItemChoiceValue> _itemToCodeMap = new();
    /// <summary>
    /// Null when the configured path does not resolve to an IInternalListField.
    /// </summary>
    private IInternalListField _listField;

    public event EventHandler ListItemChoicesChanged;

    protected BaseListItemChoiceField(ILogger<BaseListItemChoiceField<TData, TFieldType>> logger, IFieldContext context, 
        IListItemChoiceFieldConfig<TFieldType> fieldConfig, DataType dataType)
        : base(logger, context, fieldConfig, dataType)
    {
        _listPath = fieldConfig.ListPath;
        _includeItemCondition = fieldConfig.IncludeItemCondition;
    }

    public IListField ListField => _listField;

    public IInternalListField InternalListField => _listField;

    /// <summary>
    /// Exposes the dictionary's live values in dictionary enumeration order.
    /// </summary>
    public IEnumerable<IListItemChoiceValue> ListItemChoices => _itemToCodeMap.Values;

    public override void Activate(IFormUpdateContext context)
    {
        // Resolved on every activation. If the node is not an IInternalListField, no items are
        // built and no handlers are attached.
        _listField = FieldContext.ExpressionEvaluator.FindNode(this, _listPath) as IInternalListField;
        if (_listField != null)
        {
            _listField.ItemAdded += ListFieldItemAdded;
            _listField.ItemRemoved += ListFieldItemRemoved;
            SetupItems();
        }

        // The selected choice is refreshed against the new items before base activation runs.
        UpdateSelectedChoiceValue();
        base.Activate(context);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
        // Only the event handlers are removed; the maps stay until the next Activate rebuilds them
        // through SetupItems.
        base.Deactivate(context);
        if (_listField != null)
        {
            _listField.ItemAdded -= ListFieldItemAdded;
            _listField.ItemRemoved -= ListFieldItemRemoved;
        }
    }

    protected override void OnValueChanged(IFormUpdateContext context)
    {
        // Skipped while inactive, because the item maps are only built during activation.
        if (IsActive)
        {
            UpdateSelectedChoiceValue();
        }
        base.OnValueChanged(context);
    }

    protected abstract void UpdateSelectedChoiceValue();

    private void SetupItems()
    {
        if (_listField != null)
        {
            // Old choice values are disposed and old conditions deactivated before the maps are
            // cleared, so a rebuild leaves no earlier condition active.
            _itemToCodeMap.Values.ForEach(x => x.Dispose());
            _itemToConditionMap.Values.ForEach(x => x.Deactivate());
            _itemToCodeMap.Clear();
            _itemToConditionMap.Clear();
            _idToItem.Clear();
            _listField.Contents.ToNonNull().ForEach(AddItem);
            OnItemChoicesChanged();
        }
    }

    private void ListFieldItemRemoved(object sender, IListFieldItem listFieldItem)
    {
        // Remove yields null for an untracked item, which the null-conditional calls below
        // tolerate.
        _itemToCodeMap.Remove(listFieldItem, out var listItemCode);
        _idToItem.Remove(listFieldItem.ID);
        _itemToConditionMap.Remove(listFieldItem, out var condition);

        listItemCode?.Dispose();
        condition?.Deactivate();

        OnItemChoicesChanged();
    }

    private void ListFieldItemAdded(object sender, IListFieldItem listFieldItem)
    {
        AddItem(listFieldItem);

        OnItemChoicesChanged();
    }

    private void AddItem(IListFieldItem item)
    {
        // Indexer assignment means a repeated ID replaces the earlier entry instead of throwing.
        _idToItem[item.ID] = item;
        _itemToCodeMap[item] = CreateListItemCode(item);
    }

    private ListItemChoiceValue CreateListItemCode(IListFieldItem item)
    {
        var condition = CreateCondition(item);
        return new ListItemChoiceValue(item, condition);
    }

    /// <summary>
    /// Also records the condition in _itemToConditionMap after activating it.
    /// </summary>
    private ICondition CreateCondition(IListFieldItem item)
    {
        var condition = _includeItemCondition == null
            ? new TrueCondition()
            : FieldContext.PredicateFactory.CreatePredicate(_includeItemCondition, item);
        condition.Activate();
        _itemToConditionMap[item] = condition;
        return condition;
    }

    /// <summary>
    /// Fallback chain: an item whose choice value is "A" gives "A". Failing that, a label "Red"
    /// gives "Red", and an item with no label gives its ID. An unknown ID comes back as itself, and
    /// a null ID gives an empty string.
    /// </summary>
    protected string ItemIdToDisplayValue(string itemId)
    {
        if (!string.IsNullOrEmpty(itemId) && _idToItem.TryGetValue(itemId, out var item))
        {
            if (_itemToCodeMap.TryGetValue(item, out var listItemCode) && !string.IsNullOrEmpty(listItemCode.Value))
            {
                return listItemCode.Value;
            }

            if (string.IsNullOrEmpty(item.Label.Value))
            {
                return itemId;
            }

            return item.Label.Value;
        }
        return itemId ?? string.Empty;
    }

    protected ListItemChoiceValue GetChoiceValueFromId(string value)
    {
        // Returns null for an empty or unknown ID, or when no choice value exists for the item.
        if (!string.IsNullOrEmpty(value) && _idToItem.TryGetValue(value, out var item) && _itemToCodeMap.TryGetValue(item, out var code))
        {
            return code;
        }
        return null;
    }

    /// <summary>
    /// A no-op hook that subclasses may override.
    /// </summary>
    public virtual void OnAssociatedListItemDeleted(IInternalListFieldItem item, IFormUpdateContext context)
    {
    }

    private void OnItemChoicesChanged()
    {
        // Every label is regenerated, not just the changed item's, before subscribers are
        // notified.
        _itemToCodeMap.Values.ForEach(x => x.GenerateLabel());
        ListItemChoicesChanged?.Invoke(this, EventArgs.Empty);
    }

    public override void Dispose()
    {
        // Choice values are disposed and the map cleared before base disposal.
        _itemToCodeMap.Values.ForEach(x => x.Dispose());
        _itemToCodeMap.Clear();
        base.Dispose();
    }
}
