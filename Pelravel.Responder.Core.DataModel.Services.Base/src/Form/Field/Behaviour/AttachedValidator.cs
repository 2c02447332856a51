/*
 * Keeps a set of externally attached validation objects for one node and turns each one that
 * reports itself invalid into an issue on that node. While active, it subscribes to every
 * attachment's change event and revalidates through the multi-issue base, which adds and removes
 * issues on the node by set difference. Online attachments can be dropped together, which disposes
 * them and revalidates once.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public class AttachedValidator : BaseMultiIssueValidator<IInternalNode>, IValidationAttachable
    {
        /// <summary>
        /// Set semantics make attaching the same object twice a no-op, so its change event is never
        /// subscribed twice.
        /// </summary>
        private readonly HashSet<IAttachedValidation> _attachedValidation = new HashSet<IAttachedValidation>();

        private bool _isActive;

        public AttachedValidator(ICultureService cultureService) : base(cultureService)
        {
        }

        /// <summary>
        /// Only records the attachment; its change event is subscribed when Activate runs.
        /// </summary>
        public void AttachValidation(IAttachedValidation attachedValidation)
        {
            _attachedValidation.Add(attachedValidation);
        }

        public void AttachValidation(
            IAttachedValidation attachedValidation,
            IFormUpdateContext context)
        {
            // Only an attachment that is newly added while the validator is active is subscribed
            // and validated at once, so the node shows its issue without waiting for a change
            // event.
            if (_attachedValidation.Add(attachedValidation))
            {
                if (_isActive)
                {
                    attachedValidation.AttachedValidationChanged += Validate;
                    Validate(context);
                }
            }
        }

        public override void Activate(IInternalNode field, IFormUpdateContext context)
        {
            _isActive = true;

            base.Activate(field, context);
            _attachedValidation.ForEach(av => av.AttachedValidationChanged += Validate);
        }

        public override void Deactivate()
        {
            _isActive = false;

            base.Deactivate();
            _attachedValidation.ForEach(av => av.AttachedValidationChanged -= Validate);
        }

        /// <summary>
        /// Replaces the base populated-node check: any attachment triggers validation even on an
        /// empty field, and with none the base resolves every tracked issue.
        /// </summary>
        protected override bool IsValidationRequired(IInternalNode node, IFormUpdateContext context) =>
            _attachedValidation.Count > 0;

        protected override IEnumerable<IIssue> GetIssues(IInternalNode node, IFormUpdateContext context) =>
            _attachedValidation.Where(x => !x.IsValid).Select(inv => inv.CreateIssue());

        public void DetachOnlineValidation(IFormUpdateContext context)
        {
            bool wereAnyRemoved = false;
            // Copied to a list first because removing from the set while enumerating it would
            // throw.
            var attachedValidationsToRemove = _attachedValidation.Where(v => v.IsOnline).ToList();

            foreach (var validationToRemove in attachedValidationsToRemove)
            {
                wereAnyRemoved = true;
                validationToRemove.AttachedValidationChanged -= Validate;
                validationToRemove.Dispose();
                _attachedValidation.Remove(validationToRemove);
            }

            if (wereAnyRemoved)
            {
                Validate(context);
            }
        }
    }
}
