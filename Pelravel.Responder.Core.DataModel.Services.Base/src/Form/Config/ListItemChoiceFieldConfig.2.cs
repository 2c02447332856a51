/*
 * Abstract base for list-item choice fields, built as a primitive field with a simple binding. It
 * adds a ListPath string and an IncludeItemCondition spec, and leaves the field-type spec type to
 * each subclass.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public abstract class ListItemChoiceFieldConfig<TFieldType>
        : PrimitiveFieldConfig<TFieldType, ISimplePrimitiveBinding>,
            Contract.Config.IListItemChoiceFieldConfig<TFieldType>
        where TFieldType : IFieldTypeSpec
    {
        protected ListItemChoiceFieldConfig()
        {

        }

        public string ListPath { get; set; }
        public IConditionSpec IncludeItemCondition { get; set; }
    }
}
