/*
 * Configures a field that chooses among the items of a list named by a path string, filtered by an
 * IConditionSpec.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface IListItemChoiceFieldConfig : IPrimitiveFieldConfig
{
    string ListPath { get; }
    IConditionSpec IncludeItemCondition { get; }
}

public interface IListItemChoiceFieldConfig<out TFieldType>
    : IPrimitiveFieldConfig<TFieldType, ISimplePrimitiveBinding>, IListItemChoiceFieldConfig
    where TFieldType : IFieldTypeSpec
{
}
