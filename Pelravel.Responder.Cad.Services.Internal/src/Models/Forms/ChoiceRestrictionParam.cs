/*
 * Pairs a choice restriction with its restrict-by string; both are required at initialization.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class ChoiceRestrictionParam
{
    public required ChoiceRestriction Restriction { get; init; }
    public required string RestrictBy { get; init; }
}
