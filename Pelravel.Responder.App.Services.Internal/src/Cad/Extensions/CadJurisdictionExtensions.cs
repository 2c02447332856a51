/*
 * Jurisdiction predicates: a sector is valid when it has a sector key, and a beat is valid when it
 * has a beat key and agrees with the current sector selection.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Extensions;

public static class CadJurisdictionExtensions
{
    public static bool IsValidBeat(this Jurisdiction jurisdiction, ICodeField sectorField) =>
        !string.IsNullOrWhiteSpace(jurisdiction.BeatKey) && IsValidSectorSelectionForBeat(jurisdiction, sectorField);

    public static bool IsValidSector(this Jurisdiction jurisdiction) =>
        !string.IsNullOrWhiteSpace(jurisdiction.SectorKey);

    private static bool IsValidSectorSelectionForBeat(this Jurisdiction jurisdiction, ICodeField sectorField)
    {
        // A beat with no sector key passes while the sector field is unpopulated. Otherwise its
        // sector key must match the chosen value or any multiselect choice, and other field types
        // fail.
        if (string.IsNullOrWhiteSpace(jurisdiction.SectorKey) && !sectorField.IsPopulated)
        {
            return true;
        }

        return sectorField switch
        {
            IChoiceField field => field.Value?.Id == jurisdiction.SectorKey,
            IMultiselectChoiceField field => field.Value?.Any(x => x.Id == jurisdiction.SectorKey) ?? false,
            _ => false
        };
    }
}
