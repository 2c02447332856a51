/*
 * Raises a required-incomplete issue on a field that is required but not populated. Besides the
 * base validator's triggers, it also revalidates whenever the field's mode changes. Its message
 * names the list item label for list sections that have one.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour 
{
    public class RequiredIncompleteValidator : BaseSingleIssueValidator<IInternalField>
    {
        public RequiredIncompleteValidator(ICultureService cultureService) : base(cultureService)
        {
        }

        public override void Activate(IInternalField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            // Hooks into mode changes so the check also runs when the field's mode changes.
            field.InternalModeChanged += FieldOnInternalModeChanged;
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // Node is null when the validator was never activated, so unhooking the event is
            // skipped.
            if (Node != null) 
            {
                Node.InternalModeChanged -= FieldOnInternalModeChanged;
            }
        }

        private void FieldOnInternalModeChanged(IFormUpdateContext context)
        {
            if (Node != null)
            {
                Validate(Node, context);
            }
        }

        protected override bool IsValidationRequired(IInternalField field, IFormUpdateContext? context)
        {
            // An issue is needed only for a non-composite field that is required and not
            // populated. For example, IsRequired true with IsPopulated false passes this check,
            // while a composite field never does.
            return !(field is ICompositeField) && field is not { IsPopulated: true } && field is { IsRequired: true };
        }

        protected override IIssue GetIssue(IInternalField field, IFormUpdateContext? context)
        {
            // A list section with a non-blank item label gets a message built from that label. The
            // string is formatted inside the lambda, so it is built through the culture service
            // each time the label is read. Both issue forms carry the stages that the field's
            // effective mode blocks.
            if (field is IListSection listSection && !string.IsNullOrWhiteSpace(listSection.ItemLabel.Value)) 
            {
                return Issue.RequiredIncomplete((IDynamicLabel) new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_ListRequiredIncomplete, listSection.ItemLabel.Value)), field.EffectiveMode.BlockedStages);
            }

            return Issue.RequiredIncomplete((IDynamicLabel) new LocaleAwareResource(CultureService, () => Resources.DataModel_RequiredIncomplete), field.EffectiveMode.BlockedStages);
        }
    }
}
