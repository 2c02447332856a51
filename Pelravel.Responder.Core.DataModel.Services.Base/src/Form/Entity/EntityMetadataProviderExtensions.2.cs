/*
 * Extension methods that read entity metadata and link state from a form's root node when that
 * node provides them.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;


namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity 
{
    public static class EntityMetadataProviderExtensions
    {
        public static IEntityMetadataCollection? GetEntityMetadataCollection(this IRootNode rootNode)
        {
            // A root node that does not implement IEntityMetadataProvider has no metadata, and
            // this yields null.
            if (rootNode is not IEntityMetadataProvider provider)
            {
                return null;
            }
            return provider.EntityMetadataCollection;
        }

        public static EntityLinkState GetEntityLinkState(this IRootNode rootNode, string id)
        {
            var entityMetadata = rootNode.GetEntityMetadataCollection()?.GetEntityMetadata(id);

            // Falls back to Unlinked when the root has no metadata collection or has no metadata
            // for the id.
            return entityMetadata?.LinkedState ?? EntityLinkState.Unlinked;
        }
    }
}
