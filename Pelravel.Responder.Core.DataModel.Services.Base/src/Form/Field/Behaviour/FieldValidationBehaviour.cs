/*
 * Field behaviour that owns a fixed list of validators, activates them on the field and reruns all
 * of them whenever the field's value changes. It also exposes the first attached-validator among
 * them, through which outside checks can be added.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public class FieldValidationBehaviour : BaseBehaviour<IInternalField>, IValidationBehaviour
    {
        private readonly List<IValidator> _validators;
        private readonly AttachedValidator _attachedValidator;

        public FieldValidationBehaviour(
            IEnumerable<IValidator> validators)
        {
            _validators = validators.ToList();
            // Null when no AttachedValidator was supplied, so ValidationAttachable is then null.
            _attachedValidator = _validators.OfType<AttachedValidator>().FirstOrDefault();
        }

        public IValidationAttachable ValidationAttachable => _attachedValidator;

        public override void Activate(IInternalField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            // Validators are activated before the first run because their context-only Validate
            // uses the node stored here.
            _validators.ForEach(x => x.Activate(field, context));

            field.InternalValueChanged += RevalidateAll;
            // Runs once at activation so issues reflect the initial value without waiting for a
            // change.
            RevalidateAll(context);
        }

        public override void Deactivate()
        {
            // Unsubscribing needs the node, so it happens before base.Deactivate clears it.
            if (Node != null)
            {
                Node.InternalValueChanged -= RevalidateAll;
            }
            _validators.ForEach(x => x.Deactivate());

            base.Deactivate();
        }

        private void RevalidateAll(IFormUpdateContext context)
        {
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

        public override void Dispose()
        {
            // Base disposal deactivates everything first; each validator is then disposed.
            base.Dispose();
            _validators.ForEach(DisposeValidator);
        }
    }
}
