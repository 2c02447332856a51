/*
 * Primitive field specs combine a value-producing spec, a field type and an optional workflow
 * binding, plus an optional calculated value whose concrete class is chosen by its JSON "type"
 * property.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive
{
    public interface IPrimitiveFieldSpec :
        IPrimitiveProducingFieldSpec, IHasFieldType, IWorkflowBoundItem
    {
        ICalculatedValueSpec? CalculatedValue { get; }
    }
}
