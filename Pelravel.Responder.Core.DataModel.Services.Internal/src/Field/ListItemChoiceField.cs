/*
 * A single-select field whose string value is the `ID` of a list item. The value is resolved to a
 * `ListItemChoiceValue`. Whenever the resolved choice changes, this field moves its association
 * registration from the old item to the new one. That lets a deleted item clear the field through
 * `OnAssociatedListItemDeleted`.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class ListItemChoiceField
        : BaseListItemChoiceField<string, ISimpleListItemChoiceFieldTypeSpec>, IInternalListItemChoiceField
    {
        public ListItemChoiceField(IFieldContext context, ISimpleListItemChoiceFieldConfig fieldConfig)
            : base(context.LoggerFactory.CreateLogger<ListItemChoiceField>(), context, fieldConfig, DataType.String)
        {
        }

        public ListItemChoiceValue SelectedChoice
        {
            get => _selectedChoice;
            set
            {
                // Only a real change swaps the registration. `Equals` tolerates null on either
                // side.
                if (!Equals(_selectedChoice, value))
                {
                    ListItemChoiceValue oldValue = _selectedChoice;
                    _selectedChoice = value;
                    OnSelectedChoiceChanged(oldValue, value);
                }
            }
        }

        private ListItemChoiceValue _selectedChoice;

        protected override void UpdateSelectedChoiceValue()
        {
            // Re-resolves the choice from the current ID, which runs the association swap in the
            // setter when the result differs.
            SelectedChoice = GetChoiceValueFromId(Value);
        }

        private void OnSelectedChoiceChanged(ListItemChoiceValue oldValue, ListItemChoiceValue newValue)
        {
            // Either side can be null, for example on the first selection or after clearing, hence
            // the null-conditional calls.
            oldValue?.UnRegisterAssociation(this);
            newValue?.RegisterAssociation(this);
        }

        protected override string GetDefaultValue()
        {
            // The default is an empty string rather than null.
            return string.Empty;
        }

        protected override string ToDisplayString(string value)
        {
            // The stored value is an item ID, so display text is looked up from it instead of
            // shown raw.
            return ItemIdToDisplayValue(value);
        }

        protected override string GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
        {
            return LoadString(root, binding.FieldPath);
        }

        protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
        {
            SaveString(root, binding.FieldPath, Value);
        }

        public override void OnAssociatedListItemDeleted(IInternalListFieldItem item, Pelravel.Responder.Core.DataModel.Services.Base.Form.Node.IFormUpdateContext context)
        {
            // The item argument is not checked; a single-select can hold only one item, so the
            // value is simply cleared.
            SetValue(null, context);
        }        
    }
}
