/*
 * Forms the base of every form field. It holds the field's configuration, data type, label, mode
 * and validation behaviours, and an optional unrepresentable value with its validator. The
 * effective mode is the parent's effective mode combined with the field's intrinsic mode, or the
 * intrinsic mode alone when the parent has no mode. Every visibility, editability, required,
 * availability and retention flag is read from that effective mode. A mode change recomputes
 * completeness, fires mode events, and can trigger value-change and visibility-change handling.
 * Completeness, validity and information come from the field's internal issues. Activate and
 * Deactivate attach and detach the behaviours, and Dispose releases them together with the label
 * and the configuration.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Text;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public abstract class BaseField : BaseNode, IInternalField, IHasEffectiveMode, IValueSource
    {
        private readonly DataType _dataType;
        private readonly IFieldConfig _fieldConfig;
        private readonly IModeBehaviour? _modeBehaviour;
        private readonly IValidationBehaviour? _validationBehaviour;
        /// <summary>
        /// Both modes are assigned only through SetIntrinsicMode and SetEffectiveMode; readers and
        /// the Is* properties see the effective mode.
        /// </summary>
        private FieldMode _intrinsicMode;
        private FieldMode _effectiveMode;
        private string? _unrepresentableValue;
        private readonly UnrepresentableValueValidator _unrepresentableValueValidator;

        public event InternalUpdateEvent<IFormUpdateContext>? InternalModeChanged;
        public event InternalUpdateEvent<IFormUpdateContext>? InternalValueChanged;

        public event EventHandler? ModeChanged;
        public event EventHandler? ValueChanged;

        protected BaseField(
            ILogger<BaseField> logger,
            IFieldContext fieldContext,
            IFieldConfig fieldConfig,
            DataType dataType,
            IValidationBehaviour? validationBehaviour
        ) : base(logger, fieldConfig.Name)
        {
            FieldContext = fieldContext;

            _fieldConfig = fieldConfig;
            Label = fieldConfig.Label;
            _dataType = dataType;

            _modeBehaviour = fieldConfig.ModeBehaviour;
            _validationBehaviour = validationBehaviour;
            // The validator is always created here and never replaced, so Activate, Deactivate and
            // Dispose call it without null checks, unlike the optional behaviours.
            _unrepresentableValueValidator = new UnrepresentableValueValidator(FieldContext.CultureService);
        }

        protected IFieldContext FieldContext { get; }

        public IValidationAttachable ValidationAttachable => _validationBehaviour!.ValidationAttachable;
        public DataType DataType => _dataType;

        public virtual string ToFormattedString(string responderFormat)
        {
            return "";
        }

        public IDynamicLabel Label { get; }

        public virtual FieldMode IntrinsicMode
        {
            get
            {
                lock (RootLock)
                {
                    return _intrinsicMode;
                }
            }
        }

        /// <summary>
        /// Because these read EffectiveMode, a parent's mode change reaches them as soon as
        /// RecalculateEffectiveMode runs on the child.
        /// </summary>
        public override bool IsVisible => EffectiveMode.IsVisible;
        public bool IsEditable => EffectiveMode.IsEditable;
        public bool IsRequired => EffectiveMode.IsRequired;
        public bool IsAvailable => EffectiveMode.IsAvailable;
        public bool IsRetained => EffectiveMode.IsRetained;
        public string? UnrepresentableValue => _unrepresentableValue;

        public void SetUnrepresentableValue(string? value, IFormUpdateContext formUpdateContext)
        {
            // Only a real change does anything: the validator runs first, then OnValueChanged
            // records the change when the field is retained, recomputes completeness and raises
            // the value events.
            if (!Equals(_unrepresentableValue, value))
            {
                _unrepresentableValue = value;
                _unrepresentableValueValidator.Validate(this, formUpdateContext);
                OnValueChanged(formUpdateContext);
            }
        }


        public virtual string GetParseFailedValidationMessage()
        {
            return Resources.DataModel_UnrepresentableValue;
        }

        public override bool IsDefault
        {
            get
            {
                lock (RootLock)
                {
                    // A field that is not available counts as default whatever it holds; otherwise
                    // the node's own default check decides.
                    return !_effectiveMode.IsAvailable || base.IsDefault;
                }
            }
        }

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

        public abstract bool ContainsText(string textFilter);

        protected override bool CalculateIsComplete()
        {
            // Completeness, information and validity come only from the issue kinds in
            // InternalIssues, so validators affect these flags by adding or removing issues.
            return !InternalIssues.HasIncomplete();
        }

        protected override bool CalculateHasInformation()
        {
            return InternalIssues.HasInformation();
        }

        protected override bool CalculateIsValid()
        {
            return !InternalIssues.HasError();
        }

        public void SetIntrinsicMode(FieldMode mode, IFormUpdateContext context)
        {
            // Setting the same mode again does nothing, which avoids recalculating the effective
            // mode and firing events for no change.
            if (_intrinsicMode != mode)
            {
                _intrinsicMode = mode;
                RecalculateEffectiveMode(context);
            }
        }

        public virtual void SetEffectiveMode(FieldMode mode, IFormUpdateContext context)
        {
            SetEffectiveMode(mode, true, context);
        }

        protected void SetEffectiveMode(FieldMode mode, bool checkForPopulatedChange, IFormUpdateContext context)
        {
            if (_effectiveMode != mode)
            {
                // Populated and visible states are captured before the switch so they can be
                // compared afterwards; for example, a switch from a visible mode to a hidden one
                // flips IsVisible and calls OnVisibilityChanged.
                var isPopulated = IsPopulated;
                var isVisible = IsVisible;

                _effectiveMode = mode;
                OnEffectiveModeChanged(context);
                // Callers that pass false suppress the value-changed notice even when the
                // populated state flips; visibility is still checked.
                if (checkForPopulatedChange && isPopulated != IsPopulated)
                {
                    OnValueChanged(context);
                }

                if (isVisible != IsVisible)
                {
                    OnVisibilityChanged(context);
                }
            }
        }

        protected virtual void OnEffectiveModeChanged(IFormUpdateContext context)
        {
            // Completeness is recomputed before the mode events fire, so handlers see state that
            // matches the new mode.
            RecalculateCompleteness(context);
            context.FireEvent(InternalModeChanged);
            context.FireEventPostUpdate(ModeChanged, this);
        }

        public virtual void RecalculateEffectiveMode(IFormUpdateContext context)
        {
            // A parent with an effective mode constrains the child through
            // CalculateEffectiveFieldMode; otherwise the intrinsic mode is used unchanged.
            if (ParentNode is IHasEffectiveMode parent)
            {
                var parentMode = parent.EffectiveMode;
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

            // Completeness is recomputed after base activation and before the behaviours attach.
            RecalculateCompleteness(context);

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
        }


        protected virtual void OnValueChanged(IFormUpdateContext context)
        {
            // Only retained fields record a change with the context; other fields still recompute
            // completeness and raise value events.
            if (EffectiveMode.IsRetained)
            {
                context.RecordChange();
            }

            RecalculateCompleteness(context);
            FireValueChanged(context);
        }

        protected void FireValueChanged(IFormUpdateContext context)
        {
            // Internal listeners run through the context right away, and ValueChanged is queued
            // until after the update.
            context.FireEvent(InternalValueChanged);
            context.FireEventPostUpdate(ValueChanged, this);
        }

        public override void Dispose()
        {
            // The field disposes its label, behaviours, validator and configuration before the
            // node's own cleanup.
            Label?.Dispose();
            _modeBehaviour?.Dispose();
            _validationBehaviour?.Dispose();
            _unrepresentableValueValidator.Dispose();
            _fieldConfig.Dispose();
            base.Dispose();
        }
    }
}
