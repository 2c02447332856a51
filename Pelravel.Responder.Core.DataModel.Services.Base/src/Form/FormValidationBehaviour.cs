/*
 * Runs form-wide validation on the root node by combining two validators. One evaluates the
 * configured condition and issue pairs, and the other handles validations attached by other code.
 * Activation activates both and validates once straight away, so the issues match the current form
 * without waiting for a change. Deactivation runs in the reverse order.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public class FormValidationBehaviour : BaseBehaviour<IInternalRootNode>
{
    private readonly IValidator _specRulesValidator;
    private readonly AttachedValidator _attachedValidator;

    public FormValidationBehaviour(
        ICultureService cultureService,
        IPredicateFactory predicateFactory,
        ICollection<(IConditionSpec Condition, IIssue Issue)> conditions)
    {
        // Pairs each configured condition with the issue it raises.
        _specRulesValidator = new SpecRulesValidator(cultureService, predicateFactory, conditions);
        _attachedValidator = new  AttachedValidator(cultureService);
    }

    /// <summary>
    /// Lets callers attach extra validations through the same validator that is activated and
    /// revalidated here.
    /// </summary>
    public IValidationAttachable ValidationAttachable => _attachedValidator;

    public override void Activate(IInternalRootNode node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        _specRulesValidator.Activate(node, context);
        _attachedValidator.Activate(node, context);

        // Runs only after both validators are active, so both see the node and context from the
        // start.
        Revalidate(context);
    }

    public override void Deactivate()
    {
        _attachedValidator.Deactivate();
        _specRulesValidator.Deactivate();

        base.Deactivate();
    }

    private void Revalidate(IFormUpdateContext context)
    {
        _specRulesValidator.Validate(context);
        _attachedValidator.Validate(context);
    }

    public override void Dispose()
    {
        base.Dispose();

        _specRulesValidator.Dispose();
        _attachedValidator.Dispose();
    }
}
