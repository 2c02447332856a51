/*
 * A multiselect field whose value is a collection of list item IDs. Each ID is resolved to a
 * `ListItemChoiceValue`, and the field registers itself as an association on every resolved item.
 * When an associated item is deleted, its ID is removed from the value and the shortened list is
 * set back. Both null and empty collections count as default and unpopulated.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class MultiselectListItemChoiceField
        : BaseListItemChoiceField<ICollection<string>, IMultiselectListItemChoiceFieldTypeSpec>, IInternalMultiselectListItemChoiceField
    {
        /// <summary>
        /// The resolved choices for the current IDs. The whole collection is replaced on each
        /// update.
        /// </summary>
        private IEnumerable<ListItemChoiceValue> _selectedChoiceValues;

        public MultiselectListItemChoiceField(IFieldContext context, IMultiselectListItemChoiceFieldConfig fieldConfig)
            : base(context.LoggerFactory.CreateLogger<MultiselectListItemChoiceField>(), context, fieldConfig,
                DataType.StringCollection)
        {
        }

        public IEnumerable<ListItemChoiceValue> SelectedChoiceValues
        {
            get => _selectedChoiceValues;
            set
            {
                // `Equals` compares these enumerables by reference, and
                // `UpdateSelectedChoiceValue` builds a new list each time, so every update counts
                // as a change. Old items are unregistered before new ones are registered, so items
                // in both sets end up registered.
                if (!Equals(_selectedChoiceValues, value))
                {
                    var oldValues = _selectedChoiceValues;
                    _selectedChoiceValues = value;
                    OnSelectedChoiceValuesChanged(oldValues, value);
                }
            }
        }

        protected override ICollection<string> GetDefaultValue()
        {
            return new List<string>();
        }
        
        protected override bool CalculateIsDefault()
        {
            // Null and empty are both treated as default, the inverse of `CalculateIsPopulated`.
            return Value == null || Value.Count == 0;
        }

        protected override bool CalculateIsPopulated()
        {
            return Value != null && Value.Count > 0;
        }

        protected override string ToDisplayString(ICollection<string> value)
        {
            // A null collection yields an empty display. Each ID is turned into its display text
            // and joined with the comma-style separator.
            return value.ToNonNull().Select(ItemIdToDisplayValue)
                .ConcatenateWithSeparator(Pelravel.Responder.Infrastructure.Util.Properties.Resources.Text_CommaStyleSeparator);
        }

        protected override ICollection<string> GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
        {
            return LoadStrings(root, binding.FieldPath);
        }

        protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
        {
            SaveStrings(root, binding.FieldPath, Value, false);
        }

        protected override void UpdateSelectedChoiceValue()
        {
            // IDs that resolve to no choice are dropped. Value {"a","b"} with only "a" matching
            // yields one choice, so only that item gets an association.
            SelectedChoiceValues = Value.ToNonNull().Select(GetChoiceValueFromId).Where(x => x != null).ToList();
        }

        private void OnSelectedChoiceValuesChanged(IEnumerable<ListItemChoiceValue> oldValues,
            IEnumerable<ListItemChoiceValue> newValues)
        {
            oldValues?.ForEach(x => x.UnRegisterAssociation(this));
            newValues?.ForEach(x => x.RegisterAssociation(this));
        }

        public override void OnAssociatedListItemDeleted(IInternalListFieldItem item, IFormUpdateContext context)
        {
            // Works on a copy, so `SetValue` receives a new collection instead of the current one
            // mutated. Nothing is set when the deleted item's ID is absent.
            var list = Value.ToNonNull().ToList();
            if (list.Contains(item.ID))
            {
                list.Remove(item.ID);
                SetValue(list, context);
            }
        }
    }
}
