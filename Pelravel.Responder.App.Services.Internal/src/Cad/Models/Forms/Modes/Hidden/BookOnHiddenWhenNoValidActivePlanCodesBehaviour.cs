/*
 * Counts a code as valid only when the base check passes and the active plan has a jurisdiction
 * whose extracted key equals the code's Id. The inherited rule therefore clears and disables the
 * field when none of its codes match a jurisdiction.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes.Hidden;

/// <summary>
/// A mode behaviour that hides options that are <i>not</i> present in the active plan's jurisdictions for the unit, <br />
/// For example the options could be station codes, but only options the unit's active plan has set as an active jurisdiction.
/// </summary>
/// <remarks>
/// See notes on <see cref="BaseBookOnHiddenWhenNoValidCodesBehaviour" />)
/// </remarks>
public class BookOnHiddenWhenNoValidActivePlanCodesBehaviour : BaseBookOnHiddenWhenNoValidCodesBehaviour
{
    private ActivePlan _activePlan;
    private Func<Jurisdiction, string> _keyExtractor;
    public BookOnHiddenWhenNoValidActivePlanCodesBehaviour(ActivePlan activePlan, Func<Jurisdiction, string> keyExtractor, FormMode initialState) : base(initialState)
    {
        _activePlan = activePlan;
        _keyExtractor = keyExtractor;
    }

    /// <summary>
    /// The key extractor chooses which jurisdiction value is compared. The comparison is exact
    /// string equality, so a difference in case does not match.
    /// </summary>
    protected override bool IsValidCode(Code code)
        => base.IsValidCode(code) && _activePlan.Jurisdictions.Any(j => _keyExtractor(j) == code.Id);
}
