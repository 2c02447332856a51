/*
 * Reports an issue when a code field holds a code that the field marks as restricted. GetIssue
 * does nothing unless a restriction property and at least one restriction are set. It then checks
 * a multi-code value code by code, or a single code. The message names the offending code by its
 * display value.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class CodeRestrictionValidator : BaseSingleIssueValidator<IInternalCodeField>
{
	public CodeRestrictionValidator(ICultureService cultureService) : base(cultureService)
	{
	}

	protected override IIssue? GetIssue(IInternalCodeField node, IFormUpdateContext context)
	{
		if (string.IsNullOrEmpty(node.RestrictionProperty) || node.Restrictions == null || node.Restrictions.Count == 0) return null;

		// An empty collection, a null single code and any other field shape give no issue.
		return node switch
		{
			IPrimitiveField<ICollection<Code>> multiCode
				when multiCode.Value is { Count: > 0 } => ValidateMultiCode(multiCode.Value!, node),
			IPrimitiveField<Code> singleCode
				when singleCode.Value != null => ValidateCode(singleCode.Value!, node),
			_ => null
		};
	}

	private IIssue? ValidateMultiCode(ICollection<Code> multiCodes, IInternalCodeField node)
	{
		// Select is lazy, so checking stops at the first restricted code and only that code is
		// reported.
		return multiCodes.Select(x => ValidateCode(x, node)).FirstOrDefault(y => y != null);
	}

	private IIssue? ValidateCode(Code code, IInternalCodeField node)
	{
		return node.IsCodeRestricted(code)
			? Issue.ClientRule(new LocaleAwareResource(CultureService,
				() => string.Format(Resources.DataModel_InvalidRestrictedChoice,
					GetCodeLabel(code, node))))
			: null;
	}

	private string GetCodeLabel(Code code, IInternalCodeField node)
	{
		// Choice fields pick the display value to show through PrimaryDisplay, and other fields
		// use the default display value.
		return node is IChoiceFieldShared choiceField
			? code.GetPrimaryDisplayValue(choiceField.PrimaryDisplay)
			: code.GetPrimaryDisplayValue(string.Empty);
	}
}
