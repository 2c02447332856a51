/*
 * Translates group selection modes into per-item controls and picks a group mode for an entity
 * kind from form metadata.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection;

public static class EntitySelectionModeExtensions
{
    public static EntitySelectionMode ConvertToItemSelectionMode(this EntitySelectionGroupMode groupMode)
    {
        // Single gives radio buttons and Multi gives check boxes. MultiGrouped hides item controls
        // because the group toggles as a whole, and any other value throws.
        return groupMode switch
        {
            EntitySelectionGroupMode.Single => EntitySelectionMode.RadioButton,
            EntitySelectionGroupMode.Multi => EntitySelectionMode.CheckBox,
            EntitySelectionGroupMode.MultiGrouped => EntitySelectionMode.Hidden,
            _ => throw new ArgumentOutOfRangeException(nameof(groupMode), groupMode, null)
        };
    }

    public static EntitySelectionGroupMode GetGroupSelectionMode(this TargetFormInfo targetFormInfo, MasterEntity masterEntity)
    {
        if (targetFormInfo.EntityInfo.TryGetValue(masterEntity, out var entityInfo))
        {
            // Never yields MultiGrouped, and an entity absent from EntityInfo falls back to
            // Single.
            return entityInfo.IsList ? EntitySelectionGroupMode.Multi : EntitySelectionGroupMode.Single;
        }

        return EntitySelectionGroupMode.Single;
    }
}
