/*
 * Turns spec validation rules into pairs of a condition and the issue it raises. Each rule's
 * message and translations become a localised label bound to the culture service, and its severity
 * and BlocksOnly stages carry over to the issue. The list is built eagerly, so each call creates
 * new issue objects.
 */
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Extensions;

public static class ValidationRuleExtensions
{
    public static List<(IConditionSpec Condition, IIssue Issue)> CreateValidationConditions(
        this IEnumerable<ValidationRule> validationRules, ICultureService cultureService)
    {
        // The rules pass through ToNonNull before mapping, and output order follows input order.
        return validationRules.ToNonNull().Select(rule =>
        {
            return (
                Condition: rule.ConditionSpec,
                Issue: Issue.SpecRule(
                    Message: new LocalisedLabel(rule.Message, rule.MessageTranslations.ToTranslationDictionary(),
                        cultureService),
                    Severity: rule.Severity,
                    BlockedStages: rule.BlocksOnly
                )
            );
        }).ToList();
    }
}
