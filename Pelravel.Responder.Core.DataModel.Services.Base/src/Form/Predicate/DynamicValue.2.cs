/*
 * Reduces condition/value pairs to one current value: the first value whose condition holds, or a
 * default when none hold. It listens to the inner matcher and recomputes on every change.
 * FirstMatchChanged fires only when the match flag or the chosen value differs from the cached
 * pair, which the query methods return without recomputing.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

public class DynamicValue<TResult> : BaseBehaviour<DataModel.Services.Form.Node.INode>, IDynamicValue<TResult>
{
    public event InternalUpdateEvent<IFormUpdateContext> FirstMatchChanged;

    private readonly IDynamicValues<TResult> _dynamicValues;

    private TResult _firstMatchOrDefault;
    private bool _hasMatch = false;

    public DynamicValue(
        IFieldContext context,
        ICollection<(IConditionSpec Condition, TResult value)> conditions,
        TResult defaultValue = default)
        : this(context.PredicateFactory, conditions, defaultValue)
    {
    }

    public DynamicValue(
        IPredicateFactory predicateFactory, 
        ICollection<(IConditionSpec Condition, TResult value)> conditions,
        TResult defaultValue = default) 
        : this(new DynamicValues<TResult>(predicateFactory, conditions), defaultValue)
    {
    }

    public DynamicValue(
        IDynamicValues<TResult> dynamicValues,
        TResult defaultValue)
    {
        _dynamicValues = dynamicValues;
        DefaultValue = defaultValue;
    }

    public TResult DefaultValue { get; }

    public bool HasMatch() => _hasMatch;

    public bool TryGetFirstMatch(out TResult result)
    {
        result = _firstMatchOrDefault;
        return _hasMatch;
    }

    public TResult GetFirstMatchOrDefault() => _firstMatchOrDefault;

    public override void Activate(DataModel.Services.Form.Node.INode node, IFormUpdateContext context)
    {
        // Subscribes before activating the inner values, because their Activate raises
        // MatchesChanged once, and this handler uses that call to compute the initial value.
        _dynamicValues.MatchesChanged += OnConditionChanged;
        _dynamicValues.Activate(node, context);
    }

    public override void Deactivate()
    {
        _dynamicValues.Deactivate();
        _dynamicValues.MatchesChanged -= OnConditionChanged;
    }

    private void OnConditionChanged(IFormUpdateContext context)
    {
        CalculateNewValue(out var hasMatch, out var firstMatchOrDefault);

        // Uses the default equality comparer for TResult. Going from no match to a match whose
        // value equals the default still fires, because the flag differs.
        if (hasMatch != _hasMatch || (!EqualityComparer<TResult>.Default.Equals(firstMatchOrDefault, _firstMatchOrDefault)))
        {
            _hasMatch = hasMatch;
            _firstMatchOrDefault = firstMatchOrDefault;
            FirstMatchChanged?.Invoke(context);
        }
    }

    /// <summary>
    /// Example: matches 5 then 7 give (5, true); no matches give (DefaultValue, false).
    /// </summary>
    private void CalculateNewValue(out bool hasMatch, out TResult firstMatchOrDefault)
    {
        (firstMatchOrDefault, hasMatch) = _dynamicValues.GetAllMatches()
            .Select(match => (match, true))
            .FirstOrDefault((DefaultValue, false));
    }
}
