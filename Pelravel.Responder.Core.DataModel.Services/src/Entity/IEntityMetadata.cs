using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

/// <summary>
/// Status of how an entity is linked to a form field.
/// </summary>
public enum EntityLinkState
{
    /// <summary>
    /// When an entity has been linked to the field.
    /// </summary>
    Linked,
    
    /// <summary>
    /// When an entity's link has been deliberately removed, typically with the ability to re-add it.
    /// </summary>
    Unlinked,
    
    /// <summary>
    /// When a linked entity has been accepted at review, causing it to be locked down from being unlinked or modified.
    /// </summary>
    Dismissed
}

/// <summary>
/// Information and status about an entity that's relevant to form tasks.
/// </summary>
public interface IEntityMetadata
{
    /// <summary>
    /// The using entity's ID.
    /// </summary>
    public string Id { get; }
    
    /// <summary>
    /// The type of entity this metadata links up to.
    /// </summary>
    public MasterEntity Entity { get; }
    
    /// <summary>
    /// The link status describing whether the associated entity is linked to a form field, or flagged as dismissed.
    /// </summary>
    public EntityLinkState LinkedState { get; }
    
    /// <summary>
    /// The entity record's last-saved receipt information.
    /// </summary>
    public IVictimReceiptMetaData? LastReceipt { get; }
}
