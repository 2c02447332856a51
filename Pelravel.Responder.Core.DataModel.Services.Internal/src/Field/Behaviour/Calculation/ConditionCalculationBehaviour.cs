namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

/// <summary>
/// Calculation behaviour for conditional calculations, evaluates the condition and returns true or false
/// </summary>
public class ConditionCalculationBehaviour : PrimitiveCalculationBehaviour
{
    /// <summary>
    /// The conditional calculation specification
    /// </summary>
    private readonly ConditionCalculatedValueSpec _calculatedValue;

    /// <summary>
    /// The predicate factory, used to create predicate condition
    /// </summary>
    private readonly IPredicateFactory _predicateFactory;

    /// <summary>
    /// The field to be calculated
    /// </summary>
    private IInternalPrimitiveField _field = null!;

    /// <summary>
    /// The condition object
    /// </summary>
    private ICondition _condition = null!;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConditionCalculationBehaviour"/> class.
    /// </summary>
    /// <param name="logger">The application logger</param>
    /// <param name="calculationSpec">The calculation behaviour specification</param>
    /// <param name="valueSourceFactory">The value source factory</param>
    /// <param name="predicateFactory">The predicate factory</param>
    public ConditionCalculationBehaviour(
        ILogger<ConditionCalculationBehaviour> logger,
        ConditionCalculatedValueSpec calculationSpec,
        IValueSourceFactory valueSourceFactory,
        IPredicateFactory predicateFactory)
        : base(logger, calculationSpec, valueSourceFactory)
    {
        this._calculatedValue = calculationSpec;
        this._predicateFactory = predicateFactory;
    }

    /// <inheritdoc />
    public override void Activate(IInternalPrimitiveField field, IFormUpdateContext context)
    {
        this._field = field;
        this._condition = this._predicateFactory.CreatePredicate(this._calculatedValue.Condition, this._field);
        this._condition.ValueChanged += this.OnConditionSourceChanged;
        this._condition.Activate();
        base.Activate(this._field, context);
    }

    /// <inheritdoc />
    public override void Deactivate()
    {
        base.Deactivate();
        if (this._condition is not null)
        {
            this._condition.Deactivate();
            this._condition.ValueChanged -= this.OnConditionSourceChanged;
        }
    }

    /// <inheritdoc />
    protected override void Calculate(IFormUpdateContext context)
    {
        var newValue = this._condition.Value;
        this.SetTargetFieldValue(newValue, context);
    }

    /// <summary>
    /// Handle notifications from the condition provider that the source value may have changed
    /// </summary>
    /// <param name="context">Context</param>
    private void OnConditionSourceChanged(IFormUpdateContext context) =>
        this.Calculate(context);
}
