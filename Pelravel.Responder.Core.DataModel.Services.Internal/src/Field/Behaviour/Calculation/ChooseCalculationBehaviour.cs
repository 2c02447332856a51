namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

/// <summary>
/// Choose calculation behaviour
/// </summary>
public class ChooseCalculationBehaviour : BaseCalculationBehaviour
{
    /// <summary>
    /// The application logger
    /// </summary>
    private readonly ILogger<ChooseCalculationBehaviour> _logger;

    /// <summary>
    /// List of choices, each consisting of a condition and calculation behaviour to apply if condition is true
    /// </summary>
    private readonly List<ChooseCalculationChoice> _choices = new();

    /// <summary>
    /// The calculation behaviour specification
    /// </summary>
    private readonly ChooseCalculatedValueSpec _calculationSpec;

    /// <summary>
    /// The calculation factory to use to create calculation behaviours for the choice calculations
    /// </summary>
    private readonly ICalculationFactory _calculationFactory;

    /// <summary>
    /// Predicate factory used to create condition predicates
    /// </summary>
    private readonly IPredicateFactory _predicateFactory;

    /// <summary>
    /// Behaviour to execute if none of the choices have a true condition
    /// </summary>
    private ICalculationBehaviour? _defaultCalculation;

    /// <summary>
    /// The target field of the calculation
    /// </summary>
    private IInternalPrimitiveField _targetField = null!;

    /// <summary>
    /// The current behaviour choice being applied
    /// </summary>
    private ICalculationBehaviour? _currentBehaviour = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChooseCalculationBehaviour"/> class.
    /// </summary>
    /// <param name="logger">The application logger</param>
    /// <param name="calculationSpec">The calculation behaviour specification</param>
    /// <param name="calculationFactory">The calculation behaviour factory</param>
    /// <param name="predicateFactory">The predicate factory</param>
    public ChooseCalculationBehaviour(
        ILogger<ChooseCalculationBehaviour> logger,
        ChooseCalculatedValueSpec calculationSpec,
        ICalculationFactory calculationFactory,
        IPredicateFactory predicateFactory)
    {
        this._logger = logger;
        this._calculationSpec = calculationSpec;
        this._calculationFactory = calculationFactory;
        this._predicateFactory = predicateFactory;
    }

    /// <inheritdoc />
    public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
    {
        base.Activate(node, context);
        this._targetField = node;
        this.CreateDefaultBehaviour();
        this.SetupChoices();
        this.Calculate(context);
    }

    /// <inheritdoc />
    public override void Deactivate()
    {
        this.UpdateCurrentBehaviour(null, null);
        this._choices.ForEach(this.DeactivateChoice);
        this._choices.Clear();
        base.Deactivate();
    }

    /// <summary>
    /// Apply one of the calculation behaviours based on the choices that are available
    /// </summary>
    /// <param name="context">The update context</param>
    private void Calculate(IFormUpdateContext context)
    {
        foreach (var choice in this._choices)
        {
            if (choice.Evaluate())
            {
                this.UpdateCurrentBehaviour(choice.CalculationBehaviour, context);
                return;
            }
        }

        this.UpdateCurrentBehaviour(this._defaultCalculation, context);
    }

    /// <summary>
    /// Update the constituent behaviour to the one provided, deactivate the old one and activate the new one
    /// </summary>
    /// <param name="newBehaviour">The new behaviour</param>
    /// <param name="context">The update context</param>
    private void UpdateCurrentBehaviour(ICalculationBehaviour? newBehaviour, IFormUpdateContext? context)
    {
        if (!object.Equals(this._currentBehaviour, newBehaviour))
        {
            this._currentBehaviour?.Deactivate();
            this._currentBehaviour = newBehaviour;
            this._currentBehaviour?.Activate(this._targetField, context!);
        }
    }

    /// <summary>
    /// Create the default calculation behaviour to be applied if there are no true choices
    /// </summary>
    private void CreateDefaultBehaviour()
    {
        this._defaultCalculation = this._calculationSpec.DefaultCalculatedValue is not null
            ? this._calculationFactory.CreateCalculationBehaviour(this._calculationSpec.DefaultCalculatedValue)
            : null;
    }

    /// <summary>
    /// Create a choice for each specification provided
    /// </summary>
    private void SetupChoices()
    {
        foreach (var choiceSpec in this._calculationSpec.ConditionalCalculatedValues)
        {
            var condition = this._predicateFactory.CreatePredicate(choiceSpec.Condition, this._targetField);
            var behaviour = this._calculationFactory.CreateCalculationBehaviour(choiceSpec.CalculatedValue);
            var choice = new ChooseCalculationChoice(condition, behaviour);
            choice.ConditionSourceChanged += this.OnConditionSourceChanged;
            this._choices.Add(choice);
        }
    }

    /// <summary>
    /// Handle notifications from choice conditions that the source may have changed.
    /// </summary>
    /// <param name="context">The update context</param>
    private void OnConditionSourceChanged(IFormUpdateContext context) =>
        this.Calculate(context);

    /// <summary>
    /// Deactivate the choice, clean up and remove notification handlers
    /// </summary>
    /// <param name="choice">The choice to deactivate</param>
    private void DeactivateChoice(ChooseCalculationChoice choice)
    {
        choice.ConditionSourceChanged -= this.OnConditionSourceChanged;
        choice.Deactivate();
    }

    /// <summary>
    /// Inner class for choices
    /// </summary>
    private class ChooseCalculationChoice
    {
        /// <summary>
        /// The choice condition
        /// </summary>
        private readonly ICondition _condition;

        /// <summary>
        /// Event to notify when source condition value may have changed
        /// </summary>
        public event InternalUpdateEvent<IFormUpdateContext>? ConditionSourceChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChooseCalculationChoice"/> class.
        /// </summary>
        /// <param name="condition">The choice condition</param>
        /// <param name="calculationBehaviour">The chosen behaviour to apply if condition is true</param>
        public ChooseCalculationChoice(ICondition condition, ICalculationBehaviour calculationBehaviour)
        {
            this._condition = condition;
            this.CalculationBehaviour = calculationBehaviour;
            this._condition.ValueChanged += this.OnConditionSourceChanged;
            this._condition.Activate();
        }

        /// <summary>
        /// Gets the chosen calculation behaviour to apply if condition is true
        /// </summary>
        public ICalculationBehaviour CalculationBehaviour { get; }

        /// <summary>
        /// Deactivate the choice and clean up
        /// </summary>
        public void Deactivate()
        {
            this._condition.ValueChanged -= this.OnConditionSourceChanged;
            this._condition.Deactivate();
        }

        /// <summary>
        /// Evaluate the choice condition
        /// </summary>
        /// <returns>The value of the choice condition</returns>
        public bool Evaluate() =>
            this._condition.Value;

        /// <summary>
        /// Handle notifications from choice condition that the source may have changed.
        /// </summary>
        /// <param name="context">The update context</param>
        private void OnConditionSourceChanged(IFormUpdateContext context) =>
            this.ConditionSourceChanged?.Invoke(context);
    }
}
