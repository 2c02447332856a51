/*
 * Turns configured validation rules into pairs of a rule's condition spec and the issue it
 * reports, with localised messages.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Extensions;

public static class ValidationRuleExtensions
{
    /// <summary>
    /// Each rule's message and its translations become a label resolved through the culture
    /// service, while Severity and BlocksOnly are passed through unchanged. Pairs keep the input
    /// order, and the list is built eagerly.
    /// </summary>
    public static List<(IConditionSpec ConditionSpec, IIssue Issue)> CreateValidationConditions(
        this IEnumerable<ValidationRule> validationRules, ICultureService cultureService)
    {
        return validationRules.ToNonNull().Select<ValidationRule, (IConditionSpec ConditionSpec, IIssue Issue)>(rule =>
            (ConditionSpec: rule.ConditionSpec,
                Issue: Issue.SpecRule(
                    new LocalisedLabel(rule.Message, rule.MessageTranslations.ToTranslationDictionary(),
                        cultureService), rule.Severity, rule.BlocksOnly))).ToList();
    }
}
