/*
 * Turns one list item into a selectable option for choice fields. The label is the item's Title.
 * When the Title is empty, a resource format is filled with the parent list's item label and the
 * item's 1-based position. Validity comes from a condition. The constructor subscribes to Title
 * and condition changes, and `Dispose` unsubscribes both. Association calls are passed straight
 * through to the underlying item.
 */
using System;
using DynamicData;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    /// <summary>
    /// An item that can be selected in a choice field that will display a <see cref="IListFieldItem"/>. 
    /// </summary>
    public class ListItemChoiceValue : IListItemChoiceValue
    {
        public event InternalUpdateEvent<IFormUpdateContext> InternalValidityChanged;
        public event EventHandler ValidityChanged;
        public event EventHandler ValueChanged;

        /// <summary>
        /// Read live from the condition on each access, not cached.
        /// </summary>
        public bool IsValidValue => _condition.Value;

        public string Value
        {
            get
            {
                lock (_labelLock) //lock something simple incase anyone decides to reset the Title.
                {
                    return _label;
                }
            }

            private set
            {
                var raiseEvent = false;
                lock (_labelLock) //lock something simple incase anyone decides to reset the Title.
                {
                    // `ValueChanged` fires only for an actual change. It is raised after the lock
                    // is released, so handlers do not run while the lock is held.
                    if (_label != value)
                    {
                        raiseEvent = true;
                        _label = value;
                    }
                }

                if (raiseEvent)
                {
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Calling this to force a re-read of the Parent's Title.
        /// </summary>
        public void GenerateLabel()
        {
            Value = CreateLabel();
        }

        public string Id => _listFieldItem.ID;

        /// <summary>
        /// Casts on every use; an item not implementing the internal interface throws
        /// `InvalidCastException`.
        /// </summary>
        private IInternalListFieldItem ListFieldItemInternal => (IInternalListFieldItem) _listFieldItem;

        private readonly object _labelLock = new object();

        private readonly ICondition _condition;
        private string _label;
        private readonly IListFieldItem _listFieldItem;

        public ListItemChoiceValue(IListFieldItem fieldItem, ICondition condition)
        {
            _listFieldItem = fieldItem;
            _listFieldItem.Title.ValueChanged += FormTitleOnValueChanged;

            _condition = condition;
            _condition.ValueChanged += ConditionOnSourceChanged;

            // Runs last, after the item and condition fields are assigned and subscribed, because
            // `CreateLabel` reads the item.
            GenerateLabel();
        }

        public void RegisterAssociation(IInternalListItemAssociation field)
        {
            ListFieldItemInternal.RegisterAssociation(field);
        }

        public void UnRegisterAssociation(IInternalListItemAssociation field)
        {
            ListFieldItemInternal.UnRegisterAssociation(field);
        }

        private string CreateLabel()
        {
            // A null or empty Title falls through to the generated fallback label.
            if (!string.IsNullOrEmpty(_listFieldItem.Title?.Value))
            {
                return _listFieldItem.Title?.Value;
            }

            var parentListField = _listFieldItem.ParentNode as IListField;
            // The position is 1-based. An item at index 2 gives 3, and an item not found
            // (`IndexOf` −1) gives 0.
            var listItemIndex = parentListField.Contents.IndexOf(_listFieldItem) + 1;
            return string.Format(Resources.DataModel_ListItemChoiceMissingLabelFormat,
                parentListField.ItemLabel?.Value, listItemIndex);
        }

        private void FormTitleOnValueChanged(object sender, EventArgs e)
        {
            GenerateLabel();
        }

        private void ConditionOnSourceChanged(IFormUpdateContext context)
        {
            // Internal listeners are fired within the update context, while the public
            // `ValidityChanged` is queued until the update finishes.
            context.FireEvent(InternalValidityChanged);
            context.FireEventPostUpdate(ValidityChanged, this);
        }

        #region IDisposable

        public void Dispose()
        {
            // Both handlers are detached, so later Title or condition changes no longer reach this
            // object.
            _condition.ValueChanged -= ConditionOnSourceChanged;
            _listFieldItem.Title.ValueChanged -= FormTitleOnValueChanged;
        }

        #endregion
    }
}
