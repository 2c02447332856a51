/*
 * Adapts a BlockingListItemMode into a FieldMode; unlike the form-mode variant, its Value first
 * goes through ToFormMode, while BlocksOnly is copied as is.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Extensions;

public static class BlockingListItemModeExtensions {
    public static FieldMode ToFieldMode(this BlockingListItemMode blockingListItemMode) {
        return new FieldMode(blockingListItemMode.Value.ToFormMode(), blockingListItemMode.BlocksOnly);
    }
}
