/*
 * Form-level validation for the root node, wrapping a SpecRulesValidator built from
 * condition/issue pairs. It activates that validator with the root node and validates once at
 * once, so issues reflect the form's state as soon as the behaviour starts.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public class FormValidationBehaviour : BaseBehaviour<IInternalRootNode>
{
    private readonly IValidator _specRulesValidator;

    public FormValidationBehaviour(ICultureService cultureService, IPredicateFactory predicateFactory,
        ICollection<(IConditionSpec Condition, IIssue Issue)> conditions)
    {
        _specRulesValidator = new SpecRulesValidator(cultureService, predicateFactory, conditions);
    }

    public override void Activate(IInternalRootNode node, IFormUpdateContext context)
    {
        base.Activate(node, context);
        // The inner validator must be activated before Revalidate, because its context-only
        // Validate uses the node stored by its Activate.
        _specRulesValidator.Activate(node, context);
        Revalidate(context);
    }

    public override void Deactivate()
    {
        _specRulesValidator.Deactivate();
        base.Deactivate();
    }

    private void Revalidate(IFormUpdateContext context)
    {
        _specRulesValidator.Validate(context);
    }

    public override void Dispose()
    {
        // base.Dispose runs Deactivate, which deactivates the inner validator before it is
        // disposed.
        base.Dispose();
        _specRulesValidator.Dispose();
    }
}
