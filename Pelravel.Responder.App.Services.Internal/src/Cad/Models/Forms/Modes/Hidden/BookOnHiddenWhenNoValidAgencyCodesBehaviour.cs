/*
 * Counts a code as valid only when the base check passes and the code matches the agency key given
 * at construction. The inherited rule therefore clears and disables the field when no code belongs
 * to that agency.
 */
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes.Hidden;

/// <summary>
/// A mode behaviour that hides options that are <i>not</i> present in the the agency configuration options for the unit's book onparameters (so not
/// necessarily matching the active plans of the unit).
/// <br />
/// <i>For example </i>the options could be station codes, but only options the unit's agency identity owns.
/// </summary>
/// <remarks>
/// See notes on <see cref="BaseBookOnHiddenWhenNoValidCodesBehaviour" />)
/// </remarks>
public class BookOnHiddenWhenNoValidAgencyCodesBehaviour : BaseBookOnHiddenWhenNoValidCodesBehaviour
{
    private string _agencyKey;
    public BookOnHiddenWhenNoValidAgencyCodesBehaviour(string agencyKey, FormMode initialState) : base(initialState)
    {
        _agencyKey = agencyKey;
    }
    /// <summary>
    /// The base check runs first and short-circuits, so MatchesAgency is only called for codes that
    /// already pass IsValid.
    /// </summary>
    protected override bool IsValidCode(Code code) => base.IsValidCode(code) && code.MatchesAgency(_agencyKey);
}
