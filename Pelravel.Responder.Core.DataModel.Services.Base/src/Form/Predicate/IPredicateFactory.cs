/*
 * Builds the ICondition for a condition spec, tied to the source node passed with it.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate
{
    public interface IPredicateFactory
    {
        ICondition CreatePredicate(IConditionSpec conditionSpec, INode sourceNode);
    }
}
