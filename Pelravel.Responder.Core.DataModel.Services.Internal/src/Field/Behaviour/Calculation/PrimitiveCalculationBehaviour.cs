/*
 * Base of the calculations that write one primitive value into their target field (copy, condition,
 * age from date of birth, lookup code, offset days, sum, to string). Activation resolves the
 * parameters into value sources, recalculates whenever one of them changes, and calculates once
 * straight away. A result reaches the target only as the spec's overwrite policy allows: always,
 * always while the form is edited, never over a value, or by default only while the target is
 * empty, an unedited default or still holds the value this calculation wrote.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;

public abstract class PrimitiveCalculationBehaviour : BaseCalculationBehaviour
{
    private readonly IPrimitiveCalculatedValueSpec _calculationSpec;
    private readonly List<IValueSource> _parameters = new();
    private bool _isSettingValue;
    private bool _isValueFromCalculation;

    protected PrimitiveCalculationBehaviour(
        ILogger logger,
        IPrimitiveCalculatedValueSpec calculationSpec,
        IValueSourceFactory valueSourceFactory)
    {
        Logger = logger;
        _calculationSpec = calculationSpec;
        ValueSourceFactory = valueSourceFactory;
    }

    protected ILogger Logger { get; }

    protected IValueSourceFactory ValueSourceFactory { get; }

    protected IInternalPrimitiveField TargetField => Node!;

    public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
    {
        base.Activate(node, context);
        node.InternalValueChanged += OnTargetValueChanged;
        ActivateParameters();
        Calculate(context);
    }

    public override void Deactivate()
    {
        _parameters.ForEach(parameter => parameter.InternalValueChanged -= OnParameterValueChanged);
        _parameters.Clear();
        if (Node != null)
        {
            Node.InternalValueChanged -= OnTargetValueChanged;
        }
        base.Deactivate();
    }

    /// <summary>
    /// Resolves the parameters through the Activate…Parameter methods, which subscribe to them.
    /// </summary>
    protected virtual void ActivateParameters()
    {
    }

    protected abstract void Calculate(IFormUpdateContext context);

    protected IValueSource ActivateExpressionParameter(string expression) =>
        Watch(ValueSourceFactory.CreateExpressionValueSource(TargetField, expression));

    /// <summary>
    /// The spec's path is read as an expression from the target field; without one its value is
    /// taken as text.
    /// </summary>
    protected IValueSource ActivatePathOrExpressionParameter(BaseSimpleCalculatedValueSpec calculationSpec) =>
        calculationSpec.Path != null
            ? ActivateExpressionParameter(calculationSpec.Path)
            : Watch(ValueSourceFactory.CreateConstantValueSource<string?>(DataType.String, calculationSpec.Value));

    protected IValueSource<T> ActivatePathOrExpressionParameter<T>(BaseSimpleCalculatedValueSpec calculationSpec,
        DataType dataType = DataType.String) =>
        ActivateParameter<T>(calculationSpec.Path, calculationSpec.Value, dataType);

    /// <summary>
    /// An absent parameter gives null, so the calculation sees no value for it.
    /// </summary>
    protected IValueSource<T> ActivatePathOrExpressionParameter<T>(IParameterSpec? parameterSpec, DataType dataType) =>
        parameterSpec == null ? null! : ActivateParameter<T>(parameterSpec.Path, parameterSpec.Value, dataType);

    protected void SetTargetFieldValue(object? value, IFormUpdateContext context)
    {
        if (CanSetValue(value))
        {
            SetFieldValueFromCalculation(value, context);
        }
    }

    protected virtual bool CanSetValue(object? value) => _calculationSpec.Overwrite switch
    {
        CalculatedValueOverwrite.Always => true,
        CalculatedValueOverwrite.AlwaysOnEdit => TargetField.RootNode?.ActivationReason == ActivationReason.Edit,
        CalculatedValueOverwrite.Never => !TargetField.IsPopulated,
        _ => !TargetField.IsPopulated || TargetField.IsDefaultAndUnedited || _isValueFromCalculation
    };

    protected virtual void SetFieldValueFromCalculation(object? value, IFormUpdateContext context)
    {
        _isSettingValue = true;
        try
        {
            TargetField.SetValueFromCalculation(value, context);
            _isValueFromCalculation = true;
        }
        finally
        {
            _isSettingValue = false;
        }
    }

    private IValueSource<T> ActivateParameter<T>(string? path, string? value, DataType dataType) =>
        (IValueSource<T>)Watch(path != null
            ? ValueSourceFactory.CreateExpressionValueSource<T>(TargetField, path)
            : ValueSourceFactory.CreateLiteralValueSource<T>(dataType, value!));

    private IValueSource Watch(IValueSource parameter)
    {
        parameter.InternalValueChanged += OnParameterValueChanged;
        _parameters.Add(parameter);
        return parameter;
    }

    private void OnParameterValueChanged(IFormUpdateContext context) => Calculate(context);

    /// <summary>
    /// Any change that this calculation did not make, such as a user's edit or a loaded value,
    /// hands the target back to whoever set it.
    /// </summary>
    private void OnTargetValueChanged(IFormUpdateContext context)
    {
        if (!_isSettingValue)
        {
            _isValueFromCalculation = false;
        }
    }
}
