/*
 * Turns a pass-or-fail type check into a single issue: subclasses implement IsValidForType, and
 * GetIssue wraps a failure message in an invalid-for-type issue.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public abstract class BaseFieldTypeValidator<TField> : BaseSingleIssueValidator<TField> where TField : IInternalField
{
	protected BaseFieldTypeValidator(ICultureService cultureService) : base(cultureService)
	{
	}

    protected override IIssue GetIssue(TField field, IFormUpdateContext context)
    {
	    // A passing check yields null, meaning no issue, and its out message is ignored. A failing
	    // check hands over whatever message it produced, which may itself be null.
	    return IsValidForType(field, context, out var errorMessage)
		    ? null!
		    : Issue.InvalidForType(errorMessage);
    }

    protected abstract bool IsValidForType(TField field, IFormUpdateContext context, out IDynamicLabel? errorMessage);
}
