/*
 * Holds the state common to every field: its mode, text that could not be represented as a value,
 * and the validation plumbing. Mode is resolved in two steps. SetIntrinsicMode stores the field's
 * own mode; RecalculateEffectiveMode then combines it with the parent's effective mode when the
 * parent exposes one, and SetEffectiveMode stores the result and raises notifications. The
 * visibility, editability, required, availability and retention flags all read the effective mode.
 * Activate wires completeness to the issue list and activates the behaviours, Deactivate unwires
 * them, and events go through IFormUpdateContext: internal ones via FireEvent, public
 * EventHandlers via FireEventPostUpdate.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Text;
using System;


namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public abstract class BaseField : BaseNode, IInternalField
{
    private readonly DataType _dataType;
    private readonly IFieldConfig _fieldConfig;
    private readonly IModeBehaviour _modeBehaviour;
    private readonly IValidationBehaviour _validationBehaviour;
    /// <summary>
    /// The field's own mode, before any parent influence.
    /// </summary>
    private FieldMode _intrinsicMode;
    /// <summary>
    /// The mode actually in force: the intrinsic mode combined with the parent's effective mode.
    /// </summary>
    private FieldMode _effectiveMode;
    private string _unrepresentableValue;
    private readonly UnrepresentableValueValidator _unrepresentableValueValidator;

    protected BaseField(ILogger<BaseField> logger, IFieldContext fieldContext, 
        IFieldConfig fieldConfig, DataType dataType, IValidationBehaviour validationBehaviour)
        : base(logger, fieldConfig.Name)
    {
        FieldContext = fieldContext;
        _fieldConfig = fieldConfig;
        Label = fieldConfig.Label;
        _dataType = dataType;
        _modeBehaviour = fieldConfig.ModeBehaviour;
        _validationBehaviour = validationBehaviour;
        // Each field gets its own validator, built with the context's culture service.
        _unrepresentableValueValidator = new UnrepresentableValueValidator(FieldContext.CultureService);
    }

    protected IFieldContext FieldContext { get; }

    /// <summary>
    /// Dictates how this field's value is parsed
    /// </summary>
    public DataType DataType => _dataType;

    /// <summary>
    /// Default for fields that have no formatted form.
    /// </summary>
    public virtual string ToFormattedString(string responderFormat) => string.Empty;

    public IDynamicLabel Label { get; }

    /// <summary>
    /// Warning: For MessageBox fields, the IntrinsicMode will never be available!
    /// It will always report that it is IsRetained false. This is by design.
    /// This field reports IsRetained true in the FormulaFailureFieldSet mode,
    /// which is not intrinsic
    /// </summary>
    public virtual FieldMode IntrinsicMode
    {
        get
        {
            // Read under RootLock.
            lock (RootLock)
            {
                return _intrinsicMode;
            }
        }
    }

    public override bool IsVisible => EffectiveMode.IsVisible;

    public bool IsEditable => EffectiveMode.IsEditable;

    public bool IsRequired => EffectiveMode.IsRequired;

    public bool IsAvailable => EffectiveMode.IsAvailable;

    public bool IsRetained => EffectiveMode.IsRetained;

    public string UnrepresentableValue => _unrepresentableValue;
    public void SetUnrepresentableValue(string value, IFormUpdateContext formUpdateContext)
    {
        // Static Equals handles null on either side, so only a real change triggers revalidation
        // and a value-change notification.
        if (!Equals(_unrepresentableValue, value))
        {
            _unrepresentableValue = value;
            // Validation runs before OnValueChanged recalculates completeness and fires events.
            _unrepresentableValueValidator.Validate(this, formUpdateContext);
            OnValueChanged(formUpdateContext);
        }
    }

    public virtual string GetParseFailedValidationMessage() => Resources.DataModel_UnrepresentableValue;

    public override bool IsDefault
    {
        get
        {
            lock (RootLock)
            {
                // A field whose effective mode is unavailable counts as default whatever its
                // value.
                return !_effectiveMode.IsAvailable || base.IsDefault;
            }
        }
    }

    /// <summary>
    /// The effective mode is the intrinsic mode parented by the effective mode of the parent.
    /// </summary>
    public virtual FieldMode EffectiveMode
    {
        get
        {
            lock (RootLock)
            {
                return _effectiveMode;
            }
        }
    }

    /// <summary>
    /// Completeness and validity come only from internal issues: no incomplete issue means
    /// complete, and no error means valid.
    /// </summary>
    protected override bool CalculateIsComplete() => !InternalIssues.HasIncomplete();

    protected override bool CalculateIsValid() => !InternalIssues.HasError();

    public void SetIntrinsicMode(FieldMode mode, IFormUpdateContext context)
    {
        // Does nothing when the mode is unchanged, so repeated identical sets cause no
        // recalculation.
        if (_intrinsicMode != mode)
        {
            _intrinsicMode = mode;
            RecalculateEffectiveMode(context);
        }
    }

    public virtual void SetEffectiveMode(FieldMode mode, IFormUpdateContext context)
    {
        if (_effectiveMode != mode)
        {
            // IsPopulated is captured before the switch, so a value change is also raised if the
            // new mode alters it.
            var wasPopulated = IsPopulated;

            _effectiveMode = mode;
            // Mode notifications are raised before any resulting value notification.
            OnEffectiveModeChanged(context);
            if (wasPopulated != IsPopulated)
            {
                OnValueChanged(context);
            }
        }
    }

    protected virtual void OnEffectiveModeChanged(IFormUpdateContext context)
    {
        // Completeness is refreshed before any listener is told of the mode change.
        RecalculateCompleteness(context);
        context.FireEvent(InternalModeChanged);
        context.FireEventPostUpdate(ModeChanged, this);
    }

    public event InternalUpdateEvent<IFormUpdateContext> InternalModeChanged;
    public event InternalUpdateEvent<IFormUpdateContext> InternalValueChanged;

    public event EventHandler ModeChanged;
    public event EventHandler ValueChanged;

    public virtual void RecalculateEffectiveMode(IFormUpdateContext context)
    {
        // Only a parent implementing IHasEffectiveMode contributes; otherwise the intrinsic mode
        // is used unchanged.
        if (ParentNode is IHasEffectiveMode editable)
        {
            var parentMode = editable.EffectiveMode;
            SetEffectiveMode(FieldMode.CalculateEffectiveFieldMode(parentMode, _intrinsicMode), context);
        }
        else
        {
            SetEffectiveMode(_intrinsicMode, context);
        }
    }

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);

        // Completeness tracks issue changes only while active; the handler is removed in
        // Deactivate.
        InternalIssues.InternalIssuesChanged += RecalculateCompleteness;
        RecalculateCompleteness(context);

        // The mode and validation behaviours may be null, but the unrepresentable-value validator
        // always exists.
        _modeBehaviour?.Activate(this, context);
        _validationBehaviour?.Activate(this, context);
        _unrepresentableValueValidator.Activate(this, context);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);

        _modeBehaviour?.Deactivate();
        _validationBehaviour?.Deactivate();
        _unrepresentableValueValidator.Deactivate();
        // The issue handler is unhooked last, after the behaviours are deactivated.
        InternalIssues.InternalIssuesChanged -= RecalculateCompleteness;
    }

    protected virtual void OnValueChanged(IFormUpdateContext context)
    {
        // The change is recorded before completeness is refreshed and events are fired.
        context.RecordChange();
        RecalculateCompleteness(context);
        FireValueChanged(context);
    }

    protected void FireValueChanged(IFormUpdateContext context)
    {
        context.FireEvent(InternalValueChanged);
        context.FireEventPostUpdate(ValueChanged, this);
    }

    public void AttachValidation(IAttachedValidation attachedValidation)
    {
        // Delegates to the validation behaviour supplied to the constructor.
        _validationBehaviour.AttachValidation(attachedValidation);
    }

    public override void Dispose()
    {
        // The field disposes its label, issues, behaviours and config before BaseNode cleans up.
        Label?.Dispose();
        InternalIssues.Dispose();
        _modeBehaviour?.Dispose();
        _validationBehaviour?.Dispose();
        _unrepresentableValueValidator.Dispose();
        _fieldConfig.Dispose();
        base.Dispose();
    }
    public abstract bool ContainsText(string textFilter);
}
