/*
 * Turns an external validation object into at most one form issue on a node. While active, it
 * listens for that object's change event and revalidates. It reports a client-rule issue only when
 * the object says it is invalid.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Forms.Field;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public class AttachedValidator : BaseSingleIssueValidator<IInternalNode>
{
    private IAttachedValidation _attachedValidation;

    public AttachedValidator(ICultureService cultureService) : base(cultureService)
    {
    }

    public IAttachedValidation AttachedValidation => _attachedValidation;

    public void AttachValidation(IAttachedValidation attachedValidation)
    {
        // Unsubscribes from the previous validation object before replacing it. The new one is
        // subscribed only on the next Activate.
        Deactivate();
        _attachedValidation = attachedValidation;
    }

    public override void Activate(IInternalNode field, IFormUpdateContext context)
    {
        base.Activate(field, context);

        if (_attachedValidation != null)
        {
            _attachedValidation.AttachedValidationChanged += Validate;
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
        
        if (_attachedValidation != null)
        {
            _attachedValidation.AttachedValidationChanged -= Validate;
        }
    }

    protected override IIssue GetIssue(IInternalNode field, IFormUpdateContext context)
    {
        // A null validation object, or one whose IsValid is true, yields no issue, and the base
        // class then resolves any issue it added.
        if (AttachedValidation is not { IsValid: false }) return null;

        return Issue.ClientRule(AttachedValidation.CreateInvalidValueMessage());
    }
}
