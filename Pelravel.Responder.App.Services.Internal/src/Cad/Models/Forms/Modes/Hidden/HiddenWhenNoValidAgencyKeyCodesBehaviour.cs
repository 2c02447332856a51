/*
 * Narrows a hidden-when-no-valid-codes behaviour to codes that pass the base check and also match
 * the agency key given at construction.
 */
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes.Hidden;

public class HiddenWhenNoValidAgencyKeyCodesBehaviour : BaseHiddenWhenNoValidCodesBehaviour
{
    private readonly string _agencyKey;

    public HiddenWhenNoValidAgencyKeyCodesBehaviour(string agencyKey)
    {
        _agencyKey = agencyKey;
    }

    protected override bool IsValidCode(Code code)
    {
        // The && short-circuits, so MatchesAgency is called only for codes the base check accepts.
        return base.IsValidCode(code) && code.MatchesAgency(_agencyKey);
    }
}
