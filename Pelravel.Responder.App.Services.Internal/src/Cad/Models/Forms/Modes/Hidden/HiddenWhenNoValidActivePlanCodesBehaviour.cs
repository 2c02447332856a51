/*
 * Narrows a hidden-when-no-valid-codes behaviour to codes that both pass the base check and appear
 * in the active plan. A code passes only when some plan jurisdiction, read through the supplied
 * key extractor, gives a key equal to the code's Id.
 */
using System;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes.Hidden;

public class HiddenWhenNoValidActivePlanCodesBehaviour : BaseHiddenWhenNoValidCodesBehaviour
{
    private readonly Func<Jurisdiction, string> _keyExtractor;
    private readonly ActivePlan _activePlan;

    public HiddenWhenNoValidActivePlanCodesBehaviour(ActivePlan activePlan, Func<Jurisdiction, string> keyExtractor)
    {
        _activePlan = activePlan;
        _keyExtractor = keyExtractor;
    }

    protected override bool IsValidCode(Code code)
    {
        // The comparison is exact string equality, so keys must match the Id character for
        // character, including case.
        return base.IsValidCode(code) && _activePlan.Jurisdictions.Any(j => _keyExtractor(j) == code.Id);
    }
}
