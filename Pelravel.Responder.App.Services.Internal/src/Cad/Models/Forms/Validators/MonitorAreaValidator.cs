/*
 * Flags the monitor area field when any coverage area code is also selected in it. On Activate,
 * the coverage value is read through an expression value source built from the configured path.
 * That source's change event re-validates this node, so editing either field refreshes the issue.
 * Deactivate unsubscribes from the source, so it relies on Activate having run first.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Validators;

public class MonitorAreaValidator : BaseSingleIssueValidator<IInternalMultiselectChoiceField>
{
    private readonly ICadFormContextInternal _formContext;
    private readonly string _coverageAreaPath;
    private IValueSource<ICollection<Code>?>? _coverageAreaValueSource;

    /// <summary>
    /// Built once in the constructor and reused for every issue, because the message takes no
    /// arguments.
    /// </summary>
    private readonly LocaleAwareResource _errorMessage ;

    public MonitorAreaValidator(ICadFormContextInternal formContext, string coverageAreaPath) : base(formContext.CultureService)
    {
        _formContext = formContext;
        _coverageAreaPath = coverageAreaPath;
        _errorMessage = new LocaleAwareResource(CultureService, () => Resources.CAD_AreaInCoverageAndMonitor);
    }

    public override void Activate(IInternalMultiselectChoiceField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        // The path is evaluated relative to this node, which is why the source is created only
        // after base.Activate has set Node.
        _coverageAreaValueSource = _formContext.ValueSourceFactory.CreateExpressionValueSource<ICollection<Code>?>(Node!, _coverageAreaPath);
        _coverageAreaValueSource.InternalValueChanged += CoverageAreaValueSourceOnInternalValueChanged;
    }

    public override void Deactivate()
    {
        _coverageAreaValueSource!.InternalValueChanged -= CoverageAreaValueSourceOnInternalValueChanged;

        base.Deactivate();
    }


    protected override IIssue? GetIssue(IInternalMultiselectChoiceField node, IFormUpdateContext context)
    {
        // A null coverage value never raises an issue. Otherwise one overlap is enough. For
        // example, coverage {N1, N2} and monitor {N2} gives an issue, and monitor {N3} gives none.
        return _coverageAreaValueSource!.Value is not null && _coverageAreaValueSource!.Value.Any(IsAlsoInMonitorArea)
            ? Issue.ClientRule(_errorMessage)
            : null;
    }

    private void CoverageAreaValueSourceOnInternalValueChanged(IFormUpdateContext context)
    {
        if (Node is not null)
        {
            Validate(Node, context);
        }
    }

    private bool IsAlsoInMonitorArea(Code areaCode)
    {
        // Codes are matched by Id, not by reference, so equal codes from different tables still
        // count as overlapping.
        return Node!.Value!.Any(x => x.Id == areaCode.Id);
    }
}
