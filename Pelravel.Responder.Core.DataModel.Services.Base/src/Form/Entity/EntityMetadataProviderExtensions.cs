/*
 * Null-tolerant helpers that read entity metadata from a root node only when that node provides
 * some.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity
{
    public static class EntityMetadataProviderExtensions
    {
        public static IEntityMetadataCollection? GetEntityMetadataCollection(this IRootNode? rootNode)
        {
            // A null root also fails the pattern, so it yields null rather than throwing.
            if (rootNode is not IEntityMetadataProvider entityMetadataProvider)
            {
                return null;
            }

            return entityMetadataProvider.EntityMetadataCollection;
        }

        public static EntityLinkState GetEntityLinkState(this IRootNode? rootNode, string id)
        {
            IEntityMetadata? entityMetadata = rootNode.GetEntityMetadataCollection()?.GetEntityMetadata(id);

            // A root without metadata, or an id with no entry, counts as unlinked.
            if (entityMetadata == null)
            {
                return EntityLinkState.Unlinked;
            }

            return entityMetadata.LinkedState;
        }
    }
}
