/*
 * Configuration for a primitive field tied to a list path, with an optional condition spec for
 * including items.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface IListItemChoiceFieldConfig : IPrimitiveFieldConfig
{
    string ListPath { get; }
    IConditionSpec? IncludeItemCondition { get; }
}
