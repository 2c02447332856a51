namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Lookup code calculation behaviour, looks up a code based on its binding
/// </summary>
public class LookupCodeCalculationBehaviour : PrimitiveCalculationBehaviour
{
    /// <summary>
    /// The calculation behaviour specification
    /// </summary>
    private readonly LookupCodeCalculatedValueSpec _calculationSpec;

    /// <summary>
    /// is the binding for the code - the value being looked up
    /// </summary>
    private readonly string? _codeBinding;

    /// <summary>
    /// Value source for the value to use to look up the code with
    /// </summary>
    private IValueSource<string?> _valueSource = null!;

    /// <summary>
    /// Initializes a new instance of the <see cref="LookupCodeCalculationBehaviour"/> class.
    /// </summary>
    /// <param name="logger">The application logger</param>
    /// <param name="calculationSpec">The calculation behaviour specification</param>
    /// <param name="valueSourceFactory">The value source factory</param>
    public LookupCodeCalculationBehaviour(
        ILogger<LookupCodeCalculationBehaviour> logger,
        LookupCodeCalculatedValueSpec calculationSpec,
        IValueSourceFactory valueSourceFactory)
        : base(logger, calculationSpec, valueSourceFactory)
    {
        this._calculationSpec = calculationSpec;
        this._codeBinding = calculationSpec.CodeBinding;
    }

    /// <inheritdoc/>
    protected override void ActivateParameters()
    {
        base.ActivateParameters();
        this._valueSource = this.ActivatePathOrExpressionParameter<string?>(this._calculationSpec);
    }

    /// <inheritdoc />
    protected override void SetFieldValueFromCalculation(object? value, IFormUpdateContext context)
    {
        if (value is string strValue && !string.IsNullOrEmpty(strValue) && this.TargetField is ICodeField codeField)
        {
            if (!string.IsNullOrWhiteSpace(this._codeBinding))
            {
                var code = codeField.CodeTable.GetCodeWithLoadingFallbacks(this._codeBinding, strValue);
                if (code is not null)
                {
                    value = code;
                }
                else
                {
                    this.Logger.LogInformation(
                        "Did not find code from {codeTable} for field {targetFieldName}",
                        codeField.CodeTable.Name,
                        codeField.Name);
                }
            }
        }

        base.SetFieldValueFromCalculation(value, context);
    }

    /// <inheritdoc/>
    protected override void Calculate(IFormUpdateContext context)
    {
        this.SetTargetFieldValue(this._valueSource.Value, context);
    }
}
