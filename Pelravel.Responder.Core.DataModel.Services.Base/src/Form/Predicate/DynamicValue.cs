/*
 * Picks one result from an ordered list of condition and result pairs: the result of the first
 * condition that currently holds, or a default when none hold. It wraps a DynamicValues that owns
 * the predicates and recomputes on each of its notifications. FirstMatchChanged fires only when
 * the chosen result or the match flag actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

public class DynamicValue<TResult>(
    IDynamicValues<TResult> dynamicValues,
    TResult defaultValue) :
    BaseBehaviour<INode>, IDynamicValue<TResult>
{
    /// <summary>
    /// Holds default(TResult) until the first recomputation, which the wrapped values trigger
    /// inside Activate.
    /// </summary>
    private TResult _firstMatchOrDefault = default!;
    private bool _hasMatch;

    public DynamicValue(
        IFieldContext context,
        ICollection<(IConditionSpec Condition, TResult Result)> conditions,
        TResult defaultValue = default!) : this(context.PredicateFactory, conditions, defaultValue)
    {
    }

    public DynamicValue(
        IPredicateFactory predicateFactory,
        ICollection<(IConditionSpec Condition, TResult Result)> conditions,
        TResult defaultValue = default!) :
        this(new DynamicValues<TResult>(predicateFactory, conditions), defaultValue)
    {
    }

    public event InternalUpdateEvent<IFormUpdateContext>? FirstMatchChanged;

    public TResult DefaultValue => defaultValue;

    public bool HasMatch() => _hasMatch;

    public bool TryGetFirstMatch(out TResult result)
    {
        result = _firstMatchOrDefault;
        return _hasMatch;
    }

    public TResult GetFirstMatchOrDefault() => _firstMatchOrDefault;

    public override void Activate(INode node, IFormUpdateContext context)
    {
        // The handler must be subscribed before activating, because DynamicValues raises
        // MatchesChanged inside its Activate and that first event fills in the initial value.
        dynamicValues.MatchesChanged += OnConditionChanged;
        dynamicValues.Activate(node, context);
    }

    public override void Deactivate()
    {
        dynamicValues.Deactivate();
        dynamicValues.MatchesChanged -= OnConditionChanged;
    }

    private void OnConditionChanged(IFormUpdateContext context)
    {
        CalculateNewValue(out var newHasMatch, out var newFirstMatchOrDefault);

        // Uses the default equality comparer. A move from a match equal to the default value to no
        // match still fires, because the flag differs.
        if (newHasMatch == _hasMatch && EqualityComparer<TResult>.Default.Equals(newFirstMatchOrDefault, _firstMatchOrDefault)) return;

        _hasMatch = newHasMatch;
        _firstMatchOrDefault = newFirstMatchOrDefault;

        FirstMatchChanged?.Invoke(context);
    }

    /// <summary>
    /// For pairs (c1,"A") and (c2,"B") with only c2 true this yields ("B", true). With neither true
    /// it yields (defaultValue, false).
    /// </summary>
    private void CalculateNewValue(out bool hasMatch, out TResult firstMatchOrDefault)
    {
        (firstMatchOrDefault, hasMatch) = dynamicValues.GetAllMatches()
            .Select(match => (match, hasMatch: true))
            .FirstOrDefault((defaultValue, false));
    }
}
