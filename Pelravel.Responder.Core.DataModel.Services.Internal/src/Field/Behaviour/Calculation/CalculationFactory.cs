namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

/// <summary>
/// Factory to create behaviours that calculate the value to set in a calculated field
/// </summary>
public class CalculationFactory : ICalculationFactory
{
    /// <summary>
    /// Value source factory used in calculation behaviours
    /// </summary>
    private readonly IValueSourceFactory _valueSourceFactory;

    /// <summary>
    /// Code table service used in calculation behaviours
    /// </summary>
    private readonly ICodeTableService _codeTableService;

    /// <summary>
    /// Predicate factory used to create condition predicates
    /// </summary>
    private readonly IPredicateFactory _predicateFactory;

    /// <summary>
    /// The application logger factory
    /// </summary>
    private readonly ILoggerFactory _loggerFactory;

    /// <summary>
    /// Initializes a new instance of the <see cref="CalculationFactory"/> class.
    /// </summary>
    /// <param name="valueSourceFactory">The value source factory.</param>
    /// <param name="codeTableService">The code table service.</param>
    /// <param name="predicateFactory">The predicate factory.</param>
    /// <param name="loggerFactory">The application logging factory</param>
    public CalculationFactory(
        IValueSourceFactory valueSourceFactory,
        ICodeTableService codeTableService,
        IPredicateFactory predicateFactory,
        ILoggerFactory loggerFactory)
    {
        _valueSourceFactory = valueSourceFactory;
        _codeTableService = codeTableService;
        _predicateFactory = predicateFactory;
        _loggerFactory = loggerFactory;
    }

    /// <inheritdoc/>
    public ICalculationBehaviour CreateCalculationBehaviour(ICalculatedValueSpec calculationSpec) =>
        this.CreateCalculation(calculationSpec);

    /// <summary>
    /// Creates a calculation behaviour from its specification
    /// </summary>
    /// <param name="calculationSpec">The behaviour specification</param>
    /// <returns>A calculation behaviour</returns>
    private ICalculationBehaviour CreateCalculation(ICalculatedValueSpec calculationSpec) =>
        calculationSpec switch
        {
            ConditionCalculatedValueSpec condCalcSpec => new ConditionCalculationBehaviour(
                this._loggerFactory.CreateLogger<ConditionCalculationBehaviour>(),
                condCalcSpec,
                this._valueSourceFactory,
                this._predicateFactory),
            AgeFromDateOfBirthCalculatedValueSpec ageCalcSpec => new AgeFromDateOfBirthCalculationBehaviour(
                this._loggerFactory.CreateLogger<AgeFromDateOfBirthCalculationBehaviour>(),
                ageCalcSpec,
                this._valueSourceFactory),
            OffsetDaysCalculatedValueSpec offsetCalcSpec => new OffsetCalculationBehaviour(
                this._loggerFactory.CreateLogger<OffsetCalculationBehaviour>(),
                offsetCalcSpec,
                this._valueSourceFactory,
                this._codeTableService),
            CopyCalculatedValueSpec copyCalcSpec => new CopyCalculationBehaviour(
                this._loggerFactory.CreateLogger<CopyCalculationBehaviour>(),
                copyCalcSpec,
                this._valueSourceFactory),
            LookupCodeCalculatedValueSpec lookupCodeSpec => new LookupCodeCalculationBehaviour(
                this._loggerFactory.CreateLogger<LookupCodeCalculationBehaviour>(),
                lookupCodeSpec,
                this._valueSourceFactory),
            ChooseCalculatedValueSpec chooseSpec => new ChooseCalculationBehaviour(
                this._loggerFactory.CreateLogger<ChooseCalculationBehaviour>(),
                chooseSpec,
                this,
                this._predicateFactory),
            SumCalculatedValueSpec sumSpec => new SumCalculationBehaviour(
                this._loggerFactory.CreateLogger<SumCalculationBehaviour>(),
                sumSpec,
                this._valueSourceFactory),
            ToStringCalculatedValueSpec toStringSpec => new ToStringCalculationBehaviour(
                this._loggerFactory.CreateLogger<ToStringCalculationBehaviour>(),
                toStringSpec,
                this._valueSourceFactory),
            _ => throw new NotSupportedException($"Calculated value {calculationSpec.Type} not supported"),
        };

    /// <inheritdoc/>
    public ICalculationBehaviour CreateHereAddressCalculationBehaviour() =>
        new HereAddressDefaultLocationBehaviour(
            this._loggerFactory.CreateLogger<HereAddressDefaultLocationBehaviour>(),
            this.CreateSyntheticPopulateNearAddressCalculationSpec(),
            this._valueSourceFactory);

    /// <summary>
    /// Create a synthetic spec to populate the near address from the form create address
    /// </summary>
    /// <returns>The synthetic specification</returns>
    private CopyCalculatedValueSpec CreateSyntheticPopulateNearAddressCalculationSpec() =>
        new CopyCalculatedValueSpec()
        {
            Path = "$formCreateAddress",
        };
}
