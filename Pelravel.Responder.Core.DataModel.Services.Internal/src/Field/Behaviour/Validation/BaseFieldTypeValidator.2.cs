/*
 * Turns a yes/no type check into an issue. Subclasses implement IsValidForType, and GetIssue
 * returns no issue when the check passes or an InvalidForType issue carrying the subclass's
 * message when it fails.
 */
#nullable enable

using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation
{
    public abstract class BaseFieldTypeValidator<TField> : BaseSingleIssueValidator<TField> where TField : IInternalField
    {
        protected abstract bool IsValidForType(TField field, IFormUpdateContext context, out IDynamicLabel? errorMessage);

        protected BaseFieldTypeValidator(ICultureService cultureService) : base(cultureService)
        {
        }

        protected override IIssue? GetIssue(TField field, IFormUpdateContext context)
        {
            // On failure the message may be null if the subclass sets none; it is passed through
            // unchanged.
            return IsValidForType(field, context, out var errorMessage) ? null : Issue.InvalidForType(errorMessage);
        }
    }
}
