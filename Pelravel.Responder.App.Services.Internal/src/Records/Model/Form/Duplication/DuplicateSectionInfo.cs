/*
 * Snapshots a form section for duplication. It captures the section's name, its value saved to
 * JSON with the duplicate-save option, and the entity metadata tied to its entities. Record
 * sections contribute one metadata lookup and list sections one per item. Any other section
 * contributes none. Lookups that find nothing are dropped.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Duplication
{
    public class DuplicateSectionInfo
    {
        public DuplicateSectionInfo(IInternalSection section)
        {
            Name = section.Name;
            Json = Serialize(section);
            // ToList runs the deferred list lookups now, so the snapshot no longer depends on the
            // section's later contents.
            EntityMetadata = GetEntityMetadata(section).Where(x => x != null).ToList();
        }

        public string Name { get; }
        public JObject Json { get; }
        public IReadOnlyList<IEntityMetadata> EntityMetadata { get; }

        private static JObject Serialize(IInternalSection section)
        {
            var json = new JObject();
            // Standard binding with FormDuplicate options controls what SaveValue writes for a
            // copy.
            section.SaveValue(json, Core.Configuration.Models.Shared.Binding.BindingType.Data, NodeSaveOptions.FormDuplicate);
            return json;
        }

        private IEnumerable<IEntityMetadata> GetEntityMetadata(IInternalSection section)
        {
            // Metadata is looked up on the form at the section's root, not on the section itself.
            var entityMetadataCollection = (section.RootNode as IFormInternal).GetEntityMetadataCollection();

            // Record sections are checked before list sections; a section matching neither gets an
            // empty list.
            var recordSection = section as IInternalRecordSection;
            if (recordSection != null)
                return GetEntityMetadata(entityMetadataCollection, recordSection);

            var listSection = section as IInternalListSection;
            if (listSection != null)
                return GetEntityMetadata(entityMetadataCollection, listSection);

            return new List<IEntityMetadata>();
        }

        private IEnumerable<IEntityMetadata> GetEntityMetadata(IEntityMetadataCollection entityMetadataCollection, IRecordField section)
        {
            // A null ID is looked up as an empty string.
            return new List<IEntityMetadata>{entityMetadataCollection.GetEntityMetadata(section.ID ?? string.Empty)};
        }

        private IEnumerable<IEntityMetadata> GetEntityMetadata(IEntityMetadataCollection entityMetadataCollection, IListField section)
        {
            // One lookup per item in the list, in content order.
            return section.Contents.Select(x => entityMetadataCollection.GetEntityMetadata(x.ID ?? string.Empty));
        }
    }
}
