/*
 * Evaluates condition specs, each paired with a value, against a node and exposes the values whose
 * conditions currently hold. Activate builds one predicate per spec through the factory,
 * subscribes to and activates each one, then raises MatchesChanged once. After that, every
 * predicate change raises it again. Deactivate undoes the subscriptions of the predicates built by
 * the last activation.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

public class DynamicValues<TResult> : BaseBehaviour<DataModel.Services.Form.Node.INode>, IDynamicValues<TResult>
{
    public event InternalUpdateEvent<IFormUpdateContext> MatchesChanged;
    
    private readonly IPredicateFactory _predicateFactory;
    private readonly ICollection<(IConditionSpec Condition, TResult value)> _conditions;
    /// <summary>
    /// Starts as an empty list, so GetAllMatches returns nothing before the first activation.
    /// </summary>
    private ICollection<(ICondition Predicate, TResult Value)> _predicates = new List<(ICondition Predicate, TResult Value)>();

    public DynamicValues(
        IFieldContext context, 
        ICollection<(IConditionSpec Condition, TResult value)> conditions) 
        : this(context.PredicateFactory, conditions)
    {
    }

    public DynamicValues(
        IPredicateFactory predicateFactory, 
        ICollection<(IConditionSpec Condition, TResult value)> conditions)
    {
        _predicateFactory = predicateFactory;
        _conditions = conditions;
    }

    /// <summary>
    /// Lazy: each enumeration reads the predicates' current values and yields values in the order
    /// of the condition specs.
    /// </summary>
    public IEnumerable<TResult> GetAllMatches() =>
        _predicates
            .ToNonNull()
            .Where(p => p.Predicate.Value)
            .Select(p => p.Value);

    public override void Activate(
        DataModel.Services.Form.Node.INode node,
        IFormUpdateContext context)
    {
        base.Activate(node, context);
        SetupPredicates(node);        
        // Raised once after setup, so listeners compute their initial state without waiting for a
        // predicate to change.
        OnConditionChanged(context);
    }

    public override void Deactivate()
    {
        _predicates?.ForEach(DeactivateCondition);
        base.Deactivate();
    }

    private void SetupPredicates(DataModel.Services.Form.Node.INode node)
    {
        // Each activation builds new predicates from the specs and replaces the previous list.
        _predicates = _conditions
            .Select(conditionSpec =>
                (
                    _predicateFactory.CreatePredicate(conditionSpec.Condition, node),
                    conditionSpec.value
                )
            )
            .ToList();
        _predicates.ForEach(ActivateCondition);
    }
    
    private void ActivateCondition((ICondition Predicate, TResult Value) predicate)
    {
        // Subscribed before Activate, so a change raised while the predicate activates still
        // reaches the handler.
        predicate.Predicate.ValueChanged += OnConditionChanged;
        predicate.Predicate.Activate();
    }

    private void DeactivateCondition((ICondition Predicate, TResult Value) predicate)
    {
        predicate.Predicate.Deactivate();
        predicate.Predicate.ValueChanged -= OnConditionChanged;
    }

    private void OnConditionChanged(IFormUpdateContext context)
    {
        MatchesChanged?.Invoke(context);
    }
}
