/*
 * Converts between the records gateway enums and the core MasterEntity and EntityLinkState enums
 * in both directions. Any value without a case throws ArgumentOutOfRangeException instead of
 * falling back to a default.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

public static class FormEntityMetadataExtensions
{
    /// <summary>
    /// The gateway's LinkedToCase corresponds to the core Linked, while the other two names match
    /// one to one.
    /// </summary>
    public static EntityLinkState ToLinkState(this EntityFormMetaLinkState state)
    {
        return state switch
        {
            EntityFormMetaLinkState.Unlinked => EntityLinkState.Unlinked,
            EntityFormMetaLinkState.LinkedToCase => EntityLinkState.Linked,
            EntityFormMetaLinkState.LinkedToField => EntityLinkState.LinkedToField,
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }

    public static EntityFormMetaLinkState ToLinkState(this EntityLinkState state)
    {
        return state switch
        {
            EntityLinkState.Unlinked => EntityFormMetaLinkState.Unlinked,
            EntityLinkState.Linked => EntityFormMetaLinkState.LinkedToCase,
            EntityLinkState.LinkedToField => EntityFormMetaLinkState.LinkedToField,
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }

    /// <summary>
    /// Has no case for Property or NotApplicable, so those throw here.
    /// </summary>
    public static EntityFormMetaEntityType ToEntityType(this MasterEntity masterEntity)
    {
        return masterEntity switch
        {
            MasterEntity.Offense => EntityFormMetaEntityType.Offense,
            MasterEntity.Person => EntityFormMetaEntityType.Person,
            MasterEntity.Vehicle => EntityFormMetaEntityType.Vehicle,
            MasterEntity.Location => EntityFormMetaEntityType.Location,
            _ => throw new ArgumentOutOfRangeException(nameof(masterEntity), masterEntity, null)
        };
    }

    public static MasterEntity ToMasterEntity(this EntityFormMetaEntityType entityType)
    {
        return entityType switch
        {
            EntityFormMetaEntityType.Offense => MasterEntity.Offense,
            EntityFormMetaEntityType.Person => MasterEntity.Person,
            EntityFormMetaEntityType.Vehicle => MasterEntity.Vehicle,
            EntityFormMetaEntityType.Location => MasterEntity.Location,
            _ => throw new ArgumentOutOfRangeException(nameof(entityType), entityType, null)
        };
    }

    /// <summary>
    /// Rejects exactly Property and NotApplicable, the two values the collection refuses to store,
    /// so stored entities can be passed to ToEntityType.
    /// </summary>
    public static bool IsSupportedMetaEntityType(this MasterEntity masterEntity)
    {
        return masterEntity != MasterEntity.Property && masterEntity != MasterEntity.NotApplicable;
    }
}
