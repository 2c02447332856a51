/*
 * Raises a single required-incomplete issue on a required, non-composite field that is not
 * populated, and removes it once the field is populated or no longer required. Besides the value
 * changes delivered by the owning behaviour, it revalidates whenever the field's mode changes. The
 * issue therefore also tracks the blocked stages of the field's current effective mode.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public class RequiredIncompleteValidator : BaseSingleIssueValidator<IInternalField>
    {
        public RequiredIncompleteValidator(
            ICultureService cultureService) : base(cultureService)
        {
        }

        public override void Activate(IInternalField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            field.InternalModeChanged += FieldOnInternalModeChanged;
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // The base deactivation leaves the stored node in place, so it is still available here
            // for unsubscribing.
            if (Node != null)
            {
                Node.InternalModeChanged -= FieldOnInternalModeChanged;
            }
        }

        private void FieldOnInternalModeChanged(IFormUpdateContext context)
        {
            if (Node != null)
            {
                this.Validate(Node, context);
            }
        }

        /// <summary>
        /// Inverts the base rule: the issue is needed exactly when the field is empty.
        /// </summary>
        protected override bool IsValidationRequired(IInternalField field, IFormUpdateContext context) =>
            // We do not require composites to be populated
            field is not ICompositeField && !field.IsPopulated && field.IsRequired;

        /// <summary>
        /// A list section with a non-blank item label gets the list message with that label
        /// inserted; a missing or whitespace-only label falls back to the generic message.
        /// </summary>
        protected override IIssue GetIssue(
            IInternalField field,
            IFormUpdateContext context) =>
            field is IListSection listSection && !string.IsNullOrWhiteSpace(listSection.ItemLabel.Value)
                ? Issue.RequiredIncomplete(
                    new LocaleAwareResource(CultureService, () =>
                        string.Format(Resources.DataModel_ListRequiredIncomplete, listSection.ItemLabel.Value)),
                    field.EffectiveMode.BlockedStages)
                : Issue.RequiredIncomplete(
                    new LocaleAwareResource(CultureService, () => Resources.DataModel_RequiredIncomplete),
                    field.EffectiveMode.BlockedStages);
    }
}
