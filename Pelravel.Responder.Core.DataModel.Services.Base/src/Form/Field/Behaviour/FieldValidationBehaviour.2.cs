/*
 * Runs a field's validators and re-runs all of them each time the field's value changes.
 * Activation wires each validator to the field and validates once at once. Deactivation unhooks
 * the value event before deactivating the validators, and disposal disposes every validator.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour 
{
    public class FieldValidationBehaviour : BaseBehaviour<IInternalField>, IValidationBehaviour
    {
        private readonly List<IValidator> _validators;

        public FieldValidationBehaviour(IEnumerable<IValidator> validators)
        {
            // Materialises the validators once into a list that is owned and later disposed here.
            _validators = validators.ToList();
        }

        public void AttachValidation(IAttachedValidation attachedValidation)
        {
            // Only AttachedValidator instances receive the attached validation. Any other
            // validators ignore it.
            _validators.OfType<AttachedValidator>().ForEach(v => v.AttachValidation(attachedValidation));
        }

        /// <summary>
        /// Validators are activated before the value-change handler is hooked up. The final call
        /// validates right away, so issues reflect the value at activation and not only after the
        /// first change.
        /// </summary>
        public override void Activate(IInternalField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            _validators.ForEach(x => x.Activate(field, context));

            field.InternalValueChanged += RevalidateAll;
            RevalidateAll(context);
        }

        public override void Deactivate() 
        {
            // Node is null when Activate never ran, so unhooking the event is skipped.
            if (Node != null)
            {
                Node.InternalValueChanged -= RevalidateAll;
            }
            _validators.ForEach(x => x.Deactivate());
            
            base.Deactivate();
        }

        private void RevalidateAll(IFormUpdateContext context)
        {
            // Every validator runs on each value change, in list order.
            _validators.ForEach(x => Revalidate(x, context));
        }
        
        private void Revalidate(IValidator validator, IFormUpdateContext context)
        {
            validator.Validate(context);
        }

        private void DisposeValidator(IValidator validator)
        {
            validator.Dispose();
        }

        /// <summary>
        /// Base disposal runs first, then each validator is disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _validators.ForEach(DisposeValidator);
        }
    }
}
