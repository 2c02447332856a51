/*
 * Checks a multiselect field against the active plan and reports the first selected code the plan
 * does not allow, given the codes chosen in a sibling area field. Activate finds that area field
 * by name among the root node's children and subscribes to its changes, so changing the area
 * re-validates the dependent field. Deactivate removes that subscription. Subclasses choose which
 * jurisdictions count and which key identifies them. GetIssue passes both choices, with the area's
 * selected Ids, to GetValidJurisdictionCodes, and turns the first rejected code into a client-rule
 * issue.
 */
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Validators;

public abstract class BaseActivePlanValidator : BaseSingleIssueValidator<IInternalMultiselectChoiceField>
{
    private readonly ActivePlan _activePlan;
    private readonly string _areaFieldName;
    protected IInternalMultiselectChoiceField? AreaField;
    private IInternalMultiselectChoiceField? _dependentField;

    protected BaseActivePlanValidator(ActivePlan activePlan, ICadFormContextInternal formContext, string areaFieldName) : base(formContext.CultureService)
    {
        _activePlan = activePlan;
        _areaFieldName = areaFieldName;
    }

    protected abstract bool IsValidJurisdiction(Jurisdiction jurisdiction);

    protected abstract string GetKey(Jurisdiction jurisdiction);

    public override void Activate(IInternalMultiselectChoiceField dependentField, IFormUpdateContext context)
    {
        base.Activate(dependentField, context);

        // Kept so that GetIssue and area-change revalidation work on the field this validator was
        // activated for.
        _dependentField = dependentField;

        if (dependentField.RootNode is IHasFieldChildren hasChildNodes)
        {
            // Only a direct child of the root whose Name equals the configured area field name is
            // used. When none matches, no area subscription is made.
            AreaField = hasChildNodes.Children.OfType<IInternalMultiselectChoiceField>().FirstOrDefault(x => x.Name == _areaFieldName);

            if (AreaField is not null)
            {
                AreaField.InternalValueChanged += AreaFieldOnInternalValueChanged;
            }
        }
    }

    public override void Deactivate()
    {
        if (AreaField is not null)
        {
            AreaField.InternalValueChanged -= AreaFieldOnInternalValueChanged;
        }

        base.Deactivate();
    }
    
    protected virtual string GetErrorMessage(string firstInvalidCode)
    {
        // The first placeholder takes the rejected code's display string and the second takes the
        // area field's current label.
        return string.Format(Resources.CAD_InvalidSectorField, firstInvalidCode, AreaField!.Label.Value);
    }

    protected override IIssue? GetIssue(IInternalMultiselectChoiceField node, IFormUpdateContext context)
    {
        // A null area value is passed as null rather than as an empty list, so
        // GetValidJurisdictionCodes decides what an unselected area allows.
        var newFilteredCodes = _activePlan.GetValidJurisdictionCodes(_dependentField!,
                AreaField!.Value?.Select(x => x.Id).ToList(), IsValidJurisdiction, GetKey);

        // Only the first rejected code is reported. For example, with A, B and C selected and only
        // A and C allowed, the message names B.
        var firstInvalidCode = _dependentField!.Value?.FirstOrDefault(x => !newFilteredCodes.Contains(x));

        return firstInvalidCode is not null
            ? Issue.ClientRule(new LocaleAwareResource(CultureService, () => GetErrorMessage(firstInvalidCode.DisplayString())))
            : null;
    }

    private void AreaFieldOnInternalValueChanged(IFormUpdateContext context)
    {
        if (Node is not null)
        {
            Validate(Node, context);
        }
    }
}
