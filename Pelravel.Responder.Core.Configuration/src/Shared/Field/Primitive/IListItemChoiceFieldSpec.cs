/*
 * A simple primitive field tied to the list at ListPath, with IncludeItemCondition deciding per
 * item; any condition kind chosen by the "type" discriminator can be used there.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive
{

    public interface IListItemChoiceFieldSpec :
        ISimplePrimitiveFieldSpec,
        IDataAndEntityBoundItem<ISimplePrimitiveBinding>
    {
        string ListPath { get; }
        IConditionSpec IncludeItemCondition { get; }
    }
}
