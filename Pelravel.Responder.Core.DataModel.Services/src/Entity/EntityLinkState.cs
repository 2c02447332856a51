/*
 * Whether an entity is linked, unlinked or dismissed; IEntityMetadata.LinkedState reports it.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public enum EntityLinkState
{
    Linked,
    Unlinked,
    Dismissed
}
