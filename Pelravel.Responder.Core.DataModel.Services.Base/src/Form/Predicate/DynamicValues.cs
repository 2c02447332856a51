/*
 * Turns condition specs with their results into live predicates on a node and reports which
 * results are currently active. Activation creates one predicate per spec, subscribes to each one
 * and raises MatchesChanged once so listeners can compute their initial state. After that, any
 * predicate change raises MatchesChanged again, and listeners re-query GetAllMatches.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

public class DynamicValues<TResult>(
    IPredicateFactory predicateFactory,
    ICollection<(IConditionSpec Condition, TResult Result)> conditions) :
    BaseBehaviour<INode>, IDynamicValues<TResult>
{
    public DynamicValues(
        IFieldContext context,
        ICollection<(IConditionSpec Condition, TResult Result)> conditions) :
        this(context.PredicateFactory, conditions)
    {
    }

    public event InternalUpdateEvent<IFormUpdateContext>? MatchesChanged;

    /// <summary>
    /// Yields results lazily in spec order, so each enumeration reads the predicates' current
    /// values.
    /// </summary>
    public IEnumerable<TResult> GetAllMatches() =>
        _predicates.ToNonNull()
            .Where(p => p.Item1.Value)
            .Select(p => p.Item2);

    /// <summary>
    /// Stays empty until activation, so GetAllMatches yields nothing before then. Each activation
    /// replaces it with freshly created predicates.
    /// </summary>
    private ICollection<(ICondition Condition, TResult Result)> _predicates = new List<(ICondition Condition, TResult Result)>();

    public override void Activate(INode node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        SetupPredicates(node);
        
        // Fires even when no predicate has changed, which is how listeners learn the initial
        // matches.
        OnConditionChanged(context);
    }

    public override void Deactivate()
    {
        _predicates?.ForEach(DeactivateCondition);

        base.Deactivate();
    }

    private void SetupPredicates(INode node)
    {
        _predicates = conditions
            .Select(conditionSpec => (predicateFactory.CreatePredicate(conditionSpec.Condition, node), conditionSpec.Result))
            .ToList();

        _predicates.ForEach(ActivateCondition);
    }

    private void ActivateCondition((ICondition Condition, TResult _) predicate)
    {
        predicate.Condition.ValueChanged += OnConditionChanged;
        predicate.Condition.Activate();
    }

    private void DeactivateCondition((ICondition Condition, TResult _) predicate)
    {
        // Deactivates before unsubscribing, the reverse of the order used in ActivateCondition.
        predicate.Condition.Deactivate();
        predicate.Condition.ValueChanged -= OnConditionChanged;
    }

    private void OnConditionChanged(IFormUpdateContext context) => MatchesChanged?.Invoke(context);
}
