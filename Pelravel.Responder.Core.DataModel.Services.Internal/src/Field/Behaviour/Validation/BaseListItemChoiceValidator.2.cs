/*
 * Base for choice validators that depend on data tied to the field's current value. Activation
 * subscribes to the field's InternalValueChanged event and calls SetupCurrentValueAndListeners.
 * That call is repeated on every value change while a node is attached. The cached _currentValue
 * is what the three-argument GetIssue receives.
 */
#nullable enable

using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation
{
    public abstract partial class BaseListItemChoiceValidator<TField, TData> : BaseSingleIssueValidator<TField> 
        where TField : IInternalField
    {
        /// <summary>
        /// Held across calls; GetIssue reads it as it stands rather than calling GetCurrentValue.
        /// </summary>
        private TData? _currentValue;

        protected abstract void DetachListeners(TData? currentValue, InternalUpdateEvent<IFormUpdateContext> listener);
        protected abstract void AttachListeners(TData? currentValue, InternalUpdateEvent<IFormUpdateContext> listener);

        protected abstract TData? GetCurrentValue(TField field);
        protected abstract IIssue? GetIssue(TField field, TData? currentValue, IFormUpdateContext context);

        protected BaseListItemChoiceValidator(ICultureService cultureService) : base(cultureService)
        {
        }

        public override void Activate(TField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            field.InternalValueChanged += FieldOnInternalValueChanged;
            // The ! relies on base.Activate having set Node.
            SetupCurrentValueAndListeners(Node!);
        }

        private void FieldOnInternalValueChanged(IFormUpdateContext context)
        {
            // Skips events that arrive when no node is attached.
            if (Node != null)
            {
                SetupCurrentValueAndListeners(Node);
            }
        }

        protected override IIssue? GetIssue(TField field, IFormUpdateContext context)
        {
            return GetIssue(field, _currentValue, context);
        }
    }
}
